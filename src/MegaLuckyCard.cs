/*
 * On Start, sets this home card's images, unlocks it and titles it.
 */
using UnityEngine;

public class MegaLuckyCard : HomeCardV2 {
	
	public void Start()
	{
		DecorateCard();
	}
	
	protected void DecorateCard()
	{
		SetImages("MLMForeground", "MLMBackground");
		SetLocked(false);
		SetTitle("BONUS");
	}
}
