/*
 * Stamps each token with unscaled time in Awake and caches its sprite.
 */
using UnityEngine;

public class TokenFlyObject : MonoBehaviour
{
	public float startTime { get; private set; }

	private void Awake()
	{
		this.sprite = base.GetComponent<tk2dSprite>();
		this.startTime = Time.unscaledTime;
	}

	public tk2dSprite sprite;
}
