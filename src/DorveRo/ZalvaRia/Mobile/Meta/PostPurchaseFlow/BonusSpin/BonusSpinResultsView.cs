/*
 * Declares an internal Dialog subclass that adds no members of its own.
 */
namespace DorveRo.ZalvaRia.Mobile.Meta.PostPurchaseFlow.BonusSpin
{
    internal class BonusSpinResultsView : Dialog
    {
    }
}
