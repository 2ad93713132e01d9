/*
 * Drops this object 350 units, then tweens it back up over one second; after 2.4 seconds, if
 * goAway is set, it tweens 350 units down again with elastic easing.
 */
using UnityEngine;
using System.Collections;

public class HintTextScript : MonoBehaviour
{
	
	public void StartAnimation(bool goAway)
	{
		StartCoroutine(COHintText(goAway));
	}
	
	private IEnumerator COHintText(bool goAway)
	{
		transform.Translate(Vector3.down * 350.0f);
		GoTween tween = transform.positionTo(1.0f, Vector3.up * 350.0f, true);
		tween.easeType = GoEaseType.Linear;
		
		yield return new WaitForSeconds(2.4f);
		if(goAway)
		{
			GoTween tween2 = transform.positionTo(0.5f, Vector3.down * 350.0f, true);
			tween2.easeType = GoEaseType.ElasticInOut;
		}
		yield return null;
	}
}
