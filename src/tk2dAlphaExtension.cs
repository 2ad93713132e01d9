using System.Collections;

/// <summary>
/// The alpha helpers of tk2dSpriteUtils in the form of calls on the sprite or text mesh itself.
/// </summary>
public static class tk2dAlphaExtension
{
	public static void AlphaTo(this tk2dBaseSprite target, float targetAlpha)
	{
		tk2dSpriteUtils.AlphaTo(target, targetAlpha);
	}

	public static IEnumerator AlphaTweenTo(this tk2dBaseSprite target, float alpha, float duration)
	{
		return tk2dSpriteUtils.AlphaTweenTo(target, alpha, duration);
	}

	public static void AlphaTo(this tk2dTextMesh target, float alpha)
	{
		tk2dSpriteUtils.AlphaTo(target, alpha);
	}

	public static IEnumerator AlphaTweenToTimeIndependent(this tk2dTextMesh target, float alpha, float duration, float delay = 0)
	{
		return tk2dSpriteUtils.AlphaTweenToTimeIndependent(target, alpha, duration, delay);
	}
}
