/*
 * Settings a paytable implementation reads: the bundle and path the dialog loads from, the slider
 * it binds to, and the sub-strategies supplying its cards; ShowPaytable and AddCards are
 * coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameEngine2.GameEvents;
using DorveRo.Network;

namespace GameEngine2.Strategies
{
	/// <summary>
	/// Paytable dialog made of cards that sub-strategies add, with sounds for opening, closing and
	/// page swipes.
	/// </summary>
	public abstract class APaytableDialogStrategy : AViewStrategy
	{
		public virtual List<APaytableDialogSubStrategy> SubStrategies { get; set; }
		public virtual SliderDialog SliderDialog { get; set; }
		public virtual string BundleName { get; set; }
		public virtual string PathName { get; set; }
		public virtual string UIPath { get; set; }
		public virtual float CardXOffset { get; set;}
		/// <summary>
		/// In the concrete strategy the arrows are hidden only when this is set and the platform is
		/// not desktop.
		/// </summary>
		public virtual bool HideLeftRightButtons { get; set; }
		public virtual string OpenDialogSoundName { get; set; }
		public virtual string CancelDialogSoundName { get; set; }
		public virtual string SlideToPreviousPageSoundName { get; set; }
		public virtual string SlideToNextPageSoundName { get; set; }

		public abstract IEnumerator ShowPaytable();
		public abstract IEnumerator AddCards();
	}
}
