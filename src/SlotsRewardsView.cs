/*
 * Records the store-view source and plays a card-click sound, then yields on the base rewards
 * preparation.
 */
using UnityEngine;
using System.Collections;
using DorveRo.Analytics;

public class SlotsRewardsView : RewardsView {
	
	public override void OnViewWillAppear ()
	{
		base.OnViewWillAppear ();
	}

    public override IEnumerator PrepareView() {

		DorveRo.Analytics.AnalyticsConfig.LastStoreViewSource = "rewards_view";
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_rewards_card_click, 0.5f);

        yield return StartCoroutine(Base_RewardsView_PrepareView());
    }
}
