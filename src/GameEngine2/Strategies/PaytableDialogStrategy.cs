/*
 * Opens the paytable dialog from an asset bundle and, once the dialog exists, wires up its slider.
 * Each sub-strategy fills cards in list order, the left and right arrows can be hidden off
 * desktop, and page-turn and cancel sounds go out through the game's sound event. ShowPaytable
 * starts the chain, and InitializeSliderDialog runs as the dialog callback and subscribes
 * OnSliderEndDrag, which CancelCallback removes again. currentCardIndex remembers the page from
 * the last drag, so a sound plays only when a drag actually changed the page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameEngine2.GameEvents;
using DorveRo.Network;

namespace GameEngine2.Strategies
{
	public class PaytableDialogStrategy : APaytableDialogStrategy
	{
		protected int currentCardIndex;
		protected SliderDialog sliderDialog;
		protected List<APaytableDialogSubStrategy> subStrategies = new List<APaytableDialogSubStrategy>();
		protected bool hideLeftRightButtons;
		protected string bundleName = string.Empty;
		protected string pathName = string.Empty;
		/// <summary>
		/// Default transform path under the dialog; it is exposed as UIPath.
		/// </summary>
		protected string iuPath = "Body/Cards/anchor/ui";
		protected float cardXOffset = 1750.0f;
		protected string cancelDialogSoundName = string.Empty;
		protected string slideToPreviousPageSoundName = string.Empty;
		protected string slideToNextPageSoundName = string.Empty;

		public PaytableDialogStrategy()
		{
		}
		
		#region Protected

		/// <summary>
		/// Sends a play-sound-effect request through the game manager's event system rather than
		/// playing audio directly.
		/// </summary>
		protected void PlaySoundEffect(string soundName)
        {
            SoundEventData soundEventData = new SoundEventData();
			soundEventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
            soundEventData.SoundName = soundName;
			GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundEventData);
        }

		/// <summary>
		/// Unsubscribing here pairs with the subscription in InitializeSliderDialog, so a closed
		/// dialog no longer receives drag callbacks.
		/// </summary>
		protected void CancelCallback(Dialog dialog)
		{
			if (CancelDialogSoundName != string.Empty)
			{
				PlaySoundEffect(CancelDialogSoundName);
			}

			if (SliderDialog != null && SliderDialog.slider != null)
			{
				SliderDialog.slider.endDragEvent -= OnSliderEndDrag;
			}
		}

		/// <summary>
		/// Card loading starts even when the SliderDialog component is missing; only the slider
		/// wiring below depends on it.
		/// </summary>
		protected void InitializeSliderDialog(Dialog dialog)
		{
			SliderDialog = dialog.GetComponent<SliderDialog>();
			if (SliderDialog == null)
			{
				PSLog.LogError("ShowPaytable: SliderDialog component not found on Paytable dialog.", true, false);
			}

			StartCoroutine(AddCards());

			if (SliderDialog != null)
			{
				// Arrows are hidden only when the flag is set and the platform is not desktop.
				if (HideLeftRightButtons && !AuthenticationUtils.IsDesktopPlatform)
				{
					SliderDialog.HideLeftRightButtons();
				}

				SliderDialog.SetCancelCallback(CancelCallback);

				if (SliderDialog.slider != null)
				{
					SliderDialog.slider.endDragEvent += OnSliderEndDrag;
				}
			}	
		}

		/// <summary>
		/// A drag counts only past the dialog's page threshold. A positive x offset is treated as a
		/// move to the previous page and a negative one as a move to the next page. The sound plays
		/// only when the slider's card index differs from the one stored after the previous drag.
		/// </summary>
		protected void OnSliderEndDrag(Slider slider, Vector2 dragOffset)
		{
			if (Mathf.Abs(dragOffset.x) > SliderDialog.PAGE_DRAG_THRESHOLD)
			{
				if (dragOffset.x > 0.0f && SliderDialog.cardIndex >= 0 && currentCardIndex != SliderDialog.cardIndex)
				{
					if (SlideToPreviousPageSoundName != string.Empty)
					{
						PlaySoundEffect(SlideToPreviousPageSoundName);
					}
				}
				else if (dragOffset.x < 0.0f && SliderDialog.cardIndex <= (SliderDialog.cards.Count - 1) && currentCardIndex != SliderDialog.cardIndex)
				{
					if (SlideToNextPageSoundName != string.Empty)
					{
						PlaySoundEffect(SlideToNextPageSoundName);
					}
				}
			}
			// Updated after every drag, short ones included, so the next comparison starts from
			// the page now shown.
			currentCardIndex = SliderDialog.cardIndex;
		}

		#endregion

		#region Properties

		public override List<APaytableDialogSubStrategy> SubStrategies
		{
			get{ return subStrategies; }
			set{ subStrategies = value; }
		}

		public override SliderDialog SliderDialog
		{
			get{ return sliderDialog; }
			set{ sliderDialog = value; }
		}

		public override string BundleName
		{
			get{ return bundleName; }
			set{ bundleName = value; }
		}

		public override string PathName
		{
			get{ return pathName; }
			set{ pathName = value; }
		}

		public override string UIPath
		{
			get{ return iuPath; }
			set{ iuPath = value; }
		}

		public override float CardXOffset
		{
			get{ return cardXOffset; }
			set{ cardXOffset = value; }
		}

		public override bool HideLeftRightButtons
		{
			get{ return hideLeftRightButtons; }
			set{ hideLeftRightButtons = value; }
		}

		public override string CancelDialogSoundName
		{
			get{ return cancelDialogSoundName; }
			set{ cancelDialogSoundName = value; }
		}
		
		public override string SlideToPreviousPageSoundName
		{
			get{ return slideToPreviousPageSoundName; }
			set{ slideToPreviousPageSoundName = value; }
		}

		public override string SlideToNextPageSoundName
		{
			get{ return slideToNextPageSoundName; }
			set{ slideToNextPageSoundName = value; }
		}

		#endregion

		public override IEnumerator ShowPaytable()
		{
			// InitializeSliderDialog is passed as the callback, so slider setup happens when the
			// dialog manager delivers the dialog, not inside this coroutine.
			DialogManager.GetInstance().ShowDialogInAssetBundle(BundleName, PathName, new System.Action<Dialog>(InitializeSliderDialog), DialogManager.DialogTagEnum.None, null, false);
			yield return null;
		}
		public override IEnumerator AddCards()
		{
			// Each sub-strategy finishes adding its cards before the next one begins, so card
			// order follows list order.
			foreach (APaytableDialogSubStrategy subStrategy in SubStrategies)
			{
				yield return StartCoroutine(subStrategy.AddCards(this));
			}
		}
	}
}
