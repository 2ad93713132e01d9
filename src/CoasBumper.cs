/*
 * Acts as a bumper: any collision with this object makes the linked piggy's Coas run its
 * push-and-back-up response. Start caches the collider, makes it solid, and looks up Coas on the
 * assigned piggy.
 */
using UnityEngine;

public class CoasBumper : MonoBehaviour {

	public GameObject piggy;
	private GameObject bumper;
	private Collider bumperCollider;
	private Coas coas;
	
	private void Start()
	{
		bumper = this.gameObject;
		if(bumper.GetComponent<Collider>()==null)
		{
			Debug.Log ("WARNING: ADD A COLLIDER TO THIS OBJECT TO ALLOW THE BUMPER TO WORK");
		}
		else
		{
			bumperCollider = bumper.GetComponent<Collider>();
		}
		bumperCollider.isTrigger = false;

		if(piggy!=null)
		{
			coas = piggy.GetComponent<Coas>();
		}
		else
		{
			Debug.Log ("WARNING: THE PUBLIC GAMEOBJECT 'piggy' CANNOT BE NULL. APPLY THE GAMEOBJECT 'piggy' TO ALL COLLIDERS");
		}
	}

	void OnCollisionEnter(Collision other)
	{
		 coas.PushDirection();
	}
}
