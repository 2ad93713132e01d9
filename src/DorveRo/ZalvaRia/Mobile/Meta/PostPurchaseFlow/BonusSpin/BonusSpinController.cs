/*
 * Declares an internal class that has no members or behavior.
 */
namespace DorveRo.ZalvaRia.Mobile.Meta.PostPurchaseFlow.BonusSpin {
	internal class BonusSpinController
	{
	}
}
