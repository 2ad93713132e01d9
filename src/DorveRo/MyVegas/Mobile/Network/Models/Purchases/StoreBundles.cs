/*
 * Payload holding just the store bundle list, without an offer.
 */
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Purchases
{
	public class StoreBundles
	{
		public List<PurchaseBundle> Store;

        public StoreBundles()
        {

        }
	}
}
