/// <summary>
/// Store hook keys: help button dialog, post-purchase dialog, or none.
/// </summary>
public enum StoreHookKey
{
	eHelpButtonDialog,
	ePostPurchaseDialog,
	eNone
}
