/*
 * Builds the paytable dialog's pages. Awake starts a coroutine that loads a payline card prefab
 * from the main asset bundle and makes one card per page of paylines. Each card's PaytablePaylines
 * builds its page, then the cards are laid side by side under the dialog's ui node and the
 * inherited slider is refreshed. The cards are activated when the animate-in completes.
 * SetSpriteCollection reskins the reel symbol sprites with the collection used by the current slot
 * reels.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PaytableDialog : SliderDialog
{
	public string gameName;
	public tk2dTextMesh Bonus1;
	public tk2dTextMesh Bonus2;
	public tk2dTextMesh Bonus1Footer;
	public tk2dTextMesh Bonus2Footer;	
	public tk2dSprite[] reelSymbols;
	public tk2dTextMesh freeSpinFooter;

	protected override void Awake ()
	{
		base.Awake ();
		
		shouldCreateDialogMask = false;
		StartCoroutine(CreatePaylineDisplayPages());
		
		if(shouldCreateLeftRightButtons && !DorveRo.Network.AuthenticationUtils.IsDesktopPlatform) {
			HideLeftRightButtons();
		}
	}
	
	private IEnumerator CreatePaylineDisplayPages() {
		Transform ui = this.transform.Find("Body/Cards/anchor/ui");
		IPaylineDisplayConfig paylineDisplayConfig = GameManager.GetInstance().GetMetaData().GetPaylineDisplayConfig();
		// Rounds up so a partial last page gets its own card; e.g. 25 paylines at 10 per page
		// gives 3 pages, whose cards start at paylines 0, 10 and 20.
		int pages = (int)System.Math.Ceiling((float) paylineDisplayConfig.totalPaylines / (float) paylineDisplayConfig.paylinesPerPage);
		PaytablePaylines paytablePaylines;
		GameObject card;
		
		// Load paytables from Bundle
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/Paytable/PaylineCard", delegate(GameObject prefab) {
			for (int page = 0; page < pages; page++) {
				card = GameObject.Instantiate(prefab) as GameObject;
				
				paytablePaylines = card.GetComponentInChildren<PaytablePaylines>();
				if (paytablePaylines != null) {
					paytablePaylines.startingPayline = page * paylineDisplayConfig.paylinesPerPage;
					paytablePaylines.Build();
				} else {
					Debug.LogError("Paytable Card Prefab does not have PaytablePaylines component attached.");
				}
				cards.Add(card);
			}
		});
		
		// Runs after the bundle yield, so it places the cards the callback added, with card ii
		// sitting ii times CARD_OFFSET to the right.
		for (int ii = 0; ii < cards.Count; ii++) {
			cards[ii].transform.parent = ui;
			cards[ii].transform.localScale = Vector3.one;
			cards[ii].transform.localPosition = new Vector3(ii * CARD_OFFSET, 0f, 0f);
		}
		ui.localPosition = Vector3.zero;
		
		UpdateSlider();
	}
	
	public override void OnAnimateInComplete ()
	{
		foreach (var card in this.cards)
		{
			card.SetActive(true);
		}
		base.OnAnimateInComplete ();
	}
	
	public void SetSpriteCollection (string gameName, SlotsSubView subView)
	{
		this.gameName = gameName;
		// The collection is read from the first sprite of the first symbol controller on the first
		// reel, so the subview needs at least one reel with one controller.
		tk2dSpriteCollectionData collection = ((tk2dBaseSprite)(subView.SlotReels[0].symbolControllers[0].GetSpriteByIndex(0))).Collection;
		if (collection != null)
		{
			for (int i = 0;i < reelSymbols.Length;i++)
			{
				// Keeps each symbol's current sprite name and looks it up in the new collection,
				// so that collection must hold sprites with the same names.
				reelSymbols[i].SetSprite (collection, reelSymbols[i].CurrentSprite.name);
			}
		}
	}
}
