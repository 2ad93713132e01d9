/*
 * Shows a help dialog whose roundel and placement text come from the controller's
 * BallsToCollectBeforePlaying, and shows only the card at cardIndex. coSetupBingoHelpDialog must
 * finish at least once before OpenHelpDialog or CloseHelpDialog is called, because maskObject is
 * only assigned inside the mask-creation callback. On that first run it adds a DialogMask; later
 * calls only refresh the text and the card visibility.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class BingoHelpDialog : SliderDialog
{
	public tk2dTextMesh RoundelNumber;
	public tk2dTextMesh DynamicPlacementText;
	public GameObject MaskGameObject;

	/// <summary>
	/// {0} receives BallsToCollectBeforePlaying, so a value of 5 yields "Get 5 Bingo \nBalls to
	/// play!".
	/// </summary>
	public string PlacementTextFormatString = "Get {0} Bingo \nBalls to play!";

	private GameObject maskObject;
	private BingoController controller;
	protected bool isHelpDialogPrepped = false;

	/// <summary>
	/// Both base flags are cleared before base.Start runs so that the base reads them already
	/// turned off. This dialog builds its own mask during setup instead.
	/// </summary>
	protected override void Start ()
	{
		shouldCreateDialogMask = false;
		shouldCreateLeftRightButtons = false;
		base.Start ();
	}

	public IEnumerator coSetupBingoHelpDialog(BingoController ctrl)
	{
		controller = ctrl;
		tk2dTextMeshUtils.SetText (RoundelNumber, controller.Config.BallsToCollectBeforePlaying.ToString ());
		tk2dTextMeshUtils.SetText (DynamicPlacementText, string.Format (PlacementTextFormatString, controller.Config.BallsToCollectBeforePlaying.ToString ()));
		// The flag is set before the yield, so a second call made while the mask is still being
		// created does not add another DialogMask.
		if (!isHelpDialogPrepped) {
			isHelpDialogPrepped = true;
			DialogMask mask = MaskGameObject.AddComponent<DialogMask> ();
			yield return ctrl.StartCoroutine (mask.coCreate (DialogMask.AnchorType.DIALOG, maskInsetLeft, maskInsetRight, maskInsetTop, maskInsetBottom, Vector3.zero, delegate(GameObject maskGO) {
				maskGO.name = "UIDialogMask";
				CameraUtils.SetLayerRecursively (maskGO, 21);
				maskObject = maskGO;
				maskObject.transform.parent = MaskGameObject.transform;
				// Parents the mask under MaskGameObject and places it at a fixed local offset.
				maskObject.transform.localPosition = new Vector3 (0, -620, -10);
			}));


		}
		// Leaves only cards[cardIndex] active and hides every other card.
		foreach (GameObject card in cards) {
			if (card != cards[cardIndex]) {
				card.SetActive(false);
			} else {
				card.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Activates every card other than the one at cardIndex, which keeps its current state, and
	/// then shows the mask.
	/// </summary>
	public void OpenHelpDialog()
	{
		foreach (GameObject otherCards in cards)
		{
			if(otherCards != cards[cardIndex])
			{
				otherCards.SetActive(true);
			}
		}
		maskObject.SetActive (true);
	}

	/// <summary>
	/// Mirrors OpenHelpDialog by hiding every card except the one at cardIndex, and then hides the
	/// mask.
	/// </summary>
	public void CloseHelpDialog()
	{
		foreach (GameObject otherCards in cards)
		{
			if(otherCards != cards[cardIndex])
			{
				otherCards.SetActive(false);
			}
		}
		maskObject.SetActive (false);
	}
}
