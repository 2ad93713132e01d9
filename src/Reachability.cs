/*
 * Reports whether Unity sees any network route, counting both local area network and carrier data
 * as reachable.
 */
using UnityEngine;

public class Reachability
{
    public Reachability() { }

	public static bool CanReachInternet()
	{
		bool ability = false;

		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			ability = true;
		}

		return ability;
	}
}
