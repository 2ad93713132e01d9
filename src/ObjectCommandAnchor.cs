using UnityEngine;

/// <summary>
/// Keeps objectToCommand at one of the nine anchors of the current subview, plus positionOffset is
/// held here but never added to the position.
/// </summary>
public class ObjectCommandAnchor : MonoBehaviour
{
	public enum Anchor {UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight}
	public Anchor anchor = Anchor.MiddleCenter;
	[Space(10)] 
	public bool toggle;
	public Vector3 positionOffset = new Vector3(0, 0, 300);
	[Space(10)]
	public GameObject objectToCommand;

	private Vector3 anchorLocation;	//to store the position of the selected anchor.
	private Vector3 center;			//to store the current center position of the view.
	private Vector3 centerHolder;	//to store the previous center position of the view.
	private Vector3 offsetHolder;	//to store the previous position offset.
	private Anchor anchorHolder;	//to store the previously selected anchor.
	private bool ready;				//once ready is true the system can begin updating the object position.

	/// <summary>
	/// A missing object only logs a warning; ready stays false, so Update never moves anything
	/// until the component is restarted.
	/// </summary>
	void Start ()
	{
		if(objectToCommand != null)
			SetInstructions();
		else
			Debug.Log("WARNING: Object to anchor is missing! Try dragging the object you want to anchor to the 'Object To Command' field in the inspector");
	}
	//Update is called once per frame
	void Update () 
	{
		// Nothing happens while toggle is off, and nothing happens before Start has filled
		// anchorLocation and set ready.
		if (toggle && ready && objectToCommand != null)
		{
			// The middle-center anchor is used as the sign that the view moved, so a move of the
			// view is caught whatever anchor is selected.
			center = ViewManager.GetInstance().GetViewController().GetSubview().viewAnchors.middleCenter.transform.position;

			// On a frame where the view, anchor or offset changed, the location is recomputed but
			// the object is not placed; it follows on the next frame.
			if (center != centerHolder || anchor != anchorHolder || positionOffset != offsetHolder)
			{
				// Cleared before SetInstructions so a switch that matches no case still ends with
				// ready true only by that method.
				ready = false;
				SetInstructions();
				centerHolder = center;
				anchorHolder = anchor;
				offsetHolder = positionOffset;
			}
			else
			{
				objectToCommand.transform.position = anchorLocation;
			}
		}
	}
	
	//Used when the position of the camera changes
	private void SetInstructions()
	{
		switch (anchor)
		{
			case Anchor.UpperLeft:
				anchorLocation = ViewManager.GetInstance().GetViewController().GetSubview().viewAnchors.upperLeft.transform.position;
				break;
			case Anchor.UpperCenter:
				anchorLocation = ViewManager.GetInstance().GetViewController().GetSubview().viewAnchors.upperCenter.transform.position;
				break;
			case Anchor.UpperRight:
				anchorLocation = ViewManager.GetInstance().GetViewController().GetSubview().viewAnchors.upperRight.transform.position;
				break;
			case Anchor.MiddleLeft:
				anchorLocation = ViewManager.GetInstance().GetViewController().GetSubview().viewAnchors.middleLeft.transform.position;
				break;
			case Anchor.MiddleCenter:
				anchorLocation = ViewManager.GetInstance().GetViewController().GetSubview().viewAnchors.middleCenter.transform.position;
				break;
			case Anchor.MiddleRight:
				anchorLocation = ViewManager.GetInstance().GetViewController().GetSubview().viewAnchors.middleRight.transform.position;
				break;
			case Anchor.LowerLeft:
				anchorLocation = ViewManager.GetInstance().GetViewController().GetSubview().viewAnchors.lowerLeft.transform.position;
				break;
			case Anchor.LowerCenter:
				anchorLocation = ViewManager.GetInstance().GetViewController().GetSubview().viewAnchors.lowerCenter.transform.position;
				break;
			case Anchor.LowerRight:
				anchorLocation = ViewManager.GetInstance().GetViewController().GetSubview().viewAnchors.lowerRight.transform.position;
				break;

		}
		ready = true;
	}
}
