using UnityEngine;

public class Rotation : MonoBehaviour {
	//X,Y,Z座標の回転速度
	public float rotationSpeedX;
	public float rotationSpeedY;
	public float rotationSpeedZ;
	
	public Vector3 rotationVector ;
	
	// Use this for initialization
	void Start () {
		// Only a snapshot taken at Start; Update reads the speed fields directly.
		rotationVector = new Vector3(rotationSpeedX , rotationSpeedY , rotationSpeedZ);
	}
	
	// Update is called once per frame
	void Update () {
		// Degrees per second on each axis, scaled by TimeManager's DeltaTime.
		transform.Rotate(new Vector3(rotationSpeedX,rotationSpeedY,rotationSpeedZ) * TimeManager.GetInstance().DeltaTime);
	}
}
