using UnityEngine;

public class RigNode : MonoBehaviour 
{
	public Color lineColor = Color.red;
		
	/// <summary>
	/// Draws a line from each node to its parent in the Scene view. Root nodes draw nothing.
	/// </summary>
	void OnDrawGizmos()
	{
		GameObject gameObject = this.gameObject;

		Gizmos.color = lineColor;

		if(transform.parent != null)
		{
			// When drawing lines, just the two points of the object have to be passed.
			Vector3 parentsPosition = gameObject.transform.parent.position;

			Gizmos.DrawLine(gameObject.transform.position, parentsPosition);
		}
	}
}
