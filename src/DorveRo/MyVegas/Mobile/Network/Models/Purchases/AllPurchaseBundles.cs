/*
 * Payload holding both the list of store bundles and a single offer bundle.
 */
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Purchases
{
	public class AllPurchaseBundles
	{
		public List<PurchaseBundle> Store;
		public PurchaseBundle Offer;

        public AllPurchaseBundles()
        {
        }
	}
}
