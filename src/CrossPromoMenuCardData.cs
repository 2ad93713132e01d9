/*
 * Extends MenuCardData with a card title, a blocker title and texture, one store URL per platform,
 * and position, scale and offset vectors for the title and blocker. Positions and offsets default
 * to zero, and scales default to one.
 */
using UnityEngine;

public class CrossPromoMenuCardData : MenuCardData
{
	public string CardTitle;
	public string BlockerTitle;
	public Texture2D BlockerTexture;
	
	public string AndroidURL;
	public string IOSUrl;
	public string AmazonUrl;
	
	public Vector3 CardTitlePosition = Vector3.zero;
	public Vector3 CardTitleScale = Vector3.one;
	public Vector3 CardTitleOffSet = Vector3.zero;
	
	public Vector3 BlockerTitlePosition = Vector3.zero;
	public Vector3 BlockerTitleScale = Vector3.one;
	public Vector3 BlockerTitleOffSet = Vector3.zero;
	
	public Vector3 BlockerPosition = Vector3.zero;
	public Vector3 BlockerScale = Vector3.one;
	public Vector3 BlockerOffSet = Vector3.zero;
}
