using UnityEngine;

[ExecuteInEditMode]
public class RingTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
		float radius = 600;//円の半径
		
		float kakudo = 0;//初期化
		float raiden = 0; //ラジアン変数
		
		
		// Runs every frame, also in the editor. Child i goes 18*(i+1) degrees around Y at radius
		// 600, so 20 children close the circle.
		for(int i=0; i<transform.childCount; i++)//一個ずつとって処理を行う
		{
			raiden = (kakudo + 18) * (float)System.Math.PI / 180;//ラジ安に変換//本来の計算式
			transform.GetChild(i).transform.position = Vector3.back * radius * (float)System.Math.Cos(raiden) + Vector3.left * radius * (float)System.Math.Sin(raiden);//User側で計算//回転してからじゃないと扇状になってしまうからね。
			transform.GetChild(i).transform.rotation = new Quaternion(0,0,0,0);
			transform.GetChild(i).transform.Rotate(Vector3.up,kakudo + 18);
			kakudo += 18;//+18°
		}
		transform.localPosition = new Vector3 (2537, 7192, 55);
	}
}
