/*
 * Payload holding just a single offer bundle, no store list.
 */
namespace DorveRo.MyVegas.Mobile.Network.Models.Purchases
{
	public class OfferBundles
	{
		public PurchaseBundle Offer;

        public OfferBundles()
        {
        }
	}
}
