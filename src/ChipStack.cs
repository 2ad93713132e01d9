using UnityEngine;

/*
A class that spawns ChipFall objects to create a pretty typing efffect that
forms a chip stack as it finishes.
*/

public class ChipStack : MonoBehaviour
{
	// The height of the chip edge (for positioning)
	private const float CHIP_EDGE_HEIGHT = 60f;
	
	// Max x position deviation (for positioning)
	private const float CHIP_X_DELTA = 8f;
	
	// Min and max times between chip creation
	private const float CHIP_DELAY_MIN = 0.05f;
	private const float CHIP_DELAY_MAX = 0.1f;
	
	// Screen resolution in virtual coordinates
	private Vector2 scaledResolution;
	
	// The chip prefab
	private GameObject chipPrefab;
	
	// How many chips to spawn
	private int numChips;
	
	// How many chips have been spawned so far
	private int chipsCreated;
	
	// The height of a chip (so we don't have to check every instance)
	private float chipHeight;

	// If false, prevents chips from being created.
	private bool isActivated;
	
	// The delay before creating a new chip
	private float chipDelay;
	
	// Delay timer
	private float timeAccum;
	
	// public var to allow activating at a different time than Awake()
	public bool activateOnAwake = true;

	private void Awake()
	{
		isActivated = activateOnAwake;
		chipsCreated = 0;
		timeAccum = 0;

		scaledResolution = CameraUtils.GetScaledResolution();

		chipPrefab = (GameObject)Resources.Load("Prefabs/Widgets/Chip");
		tk2dSprite chipSprite = chipPrefab.GetComponent<tk2dSprite> ();
		chipHeight = chipSprite.GetBounds ().size.y;
		
		// Enough chips to stack from the bottom of the screen up to this object, plus one; e.g.
		// height 768 at y 0 gives ceil(384/60)+1 = 8.
		numChips = Mathf.CeilToInt((scaledResolution.y/2 + transform.localPosition.y)/CHIP_EDGE_HEIGHT)+1;
		
		chipDelay = Random.Range(CHIP_DELAY_MIN, CHIP_DELAY_MAX);

		gameObject.layer = LayerMask.NameToLayer("Dialog");
	}
	
	// Creates a new chip whenever the delay has passed
	private void Update () 
	{
		// No chips to create or not activated, just return
		if (!isActivated || chipsCreated >= numChips)
		{
			return;
		}
		
		timeAccum += TimeManager.GetInstance().DeltaTime;

		// Chips spawn one at a time at random 0.05 to 0.1 second intervals until numChips is
		// reached.
		if (timeAccum > chipDelay)
		{
			chipsCreated++;

			GameObject chip = Instantiate(chipPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
			Util.SetLayerRecursively (chip, gameObject.layer);
			chip.transform.parent = transform;
			
			//assign the chip a random position
			ChipFall chipFall = chip.AddComponent<ChipFall>();
			// Each later chip targets a higher slot, the last at y 0, with a tiny z step so newer
			// chips draw in front.
			chipFall.targetPosition = new Vector3(Random.Range(-CHIP_X_DELTA, CHIP_X_DELTA), -((numChips-chipsCreated)*CHIP_EDGE_HEIGHT), -chipsCreated*0.001f);
			// Starts one screen height plus one chip above its target, so it falls in from off
			// screen.
			chip.transform.localPosition = chipFall.targetPosition + new Vector3(0, scaledResolution.y + chipHeight, 0);

			timeAccum = 0;
			chipDelay = Random.Range(CHIP_DELAY_MIN, CHIP_DELAY_MAX);
		}	
	}

	/// <summary>
	/// Activates the chip stack so chips can be created in Update().
	/// </summary>
	/// <param name="activate">If set to <c>true</c> activate.</param>
	public void Activate(bool activate)
	{
		isActivated = activate;
	}
}
