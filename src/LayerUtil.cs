/// <summary>
/// Names of the scene layers that code looks up with LayerMask.NameToLayer.
/// </summary>
public static class LayerUtil
{
	// Popups and dialogs draw on the "Dialog" layer, above the game and the HUD.
	public static string GetPopupLayerName()
	{
		return "Dialog";
	}
}
