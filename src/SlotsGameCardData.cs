/*
 * Asset with one slot card's sprites and each sprite's local position and scale, read by
 * SlotsGameCard when it builds the card's background, foreground and logo objects.
 */
using UnityEngine;

public class SlotsGameCardData : UnityEngine.ScriptableObject
{
    public Sprite foregroundTexture;
		public Sprite backgroundTexture;
		public Sprite LogoTexture;
		public Sprite TransitionTexture;
		public Color colorTop;
		public Color colorBottom;
		/// <summary>
		/// Defaults place a sprite with no saved values at the parent origin at unit scale.
		/// </summary>
		public UnityEngine.Vector3 foregroundPosition = UnityEngine.Vector3.zero;
		public UnityEngine.Vector3 foregroundScale = UnityEngine.Vector3.one;
		public UnityEngine.Vector3 backgroundPosition = UnityEngine.Vector3.zero;
		public UnityEngine.Vector3 backgroundScale = UnityEngine.Vector3.one;
		public UnityEngine.Vector3 LogoPosition = UnityEngine.Vector3.zero;
		public UnityEngine.Vector3 LogoScale = UnityEngine.Vector3.one;
		public UnityEngine.Vector3 TransitionPosition = UnityEngine.Vector3.zero;
		public UnityEngine.Vector3 TransitionScale = UnityEngine.Vector3.one;
		public UnityEngine.Vector3 LogoOffSet = UnityEngine.Vector3.zero;
}
