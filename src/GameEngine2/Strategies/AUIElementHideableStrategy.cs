/*
 * Contract for a UI element that slides between a start and an end position. It takes configurable
 * durations, string ease names and an optional toggle button, and exposes show, hide, toggle, lock
 * and unlock as coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
	public abstract class AUIElementHideableStrategy : AUIElementStrategy
	{
		public abstract Vector3 StartPosition { get; set; }
		public abstract Vector3 EndPosition { get; set; }
		public abstract float ShowDuration { get; set; }
		/// <summary>
		/// Ease names are plain strings; UIElementHideableStrategy parses them into GoEaseType by
		/// name.
		/// </summary>
		public abstract string ShowEaseType { get; set; }
		public abstract float HideDuration { get; set; }
		public abstract string HideEaseType { get; set; }
		public abstract GameObject UIToggleButton {get; set; }
		public abstract IEnumerator Show();
		public abstract IEnumerator Hide();
		public abstract void ForceStartingPosition();
		public abstract IEnumerator Lock();
		public abstract IEnumerator UnLock();
		public abstract IEnumerator ToggleHidden();
	}
}
