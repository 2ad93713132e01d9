/// <summary>
/// Scene layers that code sets by number.
/// </summary>
public enum Layer
{
	// The overlay layer that full-screen 2D art (dialog art, tooltips, promo images) is drawn on
	// above the game view; the game transition draws its logo there.
	TRANSITION_2D = 16
}
