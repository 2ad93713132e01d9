/*
 * Slides a panel between StartPosition, which is hidden, and EndPosition, which is shown, using
 * GoTween. Init hooks an optional toggle button, gathers every collider under the panel, and snaps
 * the panel to hidden. While the panel is shown, Update hides it when a click or new touch lands
 * outside those colliders. isHidden is flipped before each tween starts, and isLocked blocks Show,
 * Hide and ToggleHidden but not ForceStartingPosition. An optional FlipImage rotates to 0 degrees
 * on show and 180 on hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static GameEngine2.GameEvents;
using GameEngine2.Strategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public class UIElementHideableStrategy : AUIElementHideableStrategy
	{
		public override GameObject UIElement
		{
			get { return uiElement; }
			set { uiElement = value; }
		}
		
		public override Vector3 StartPosition
		{
			get { return startPosition; }
			set { startPosition = value; }
		}

		public override Vector3 EndPosition
		{
			get { return endPosition; }
			set { endPosition = value; }
		}

		public GameObject FlipImage
		{
			get { return flipImage; }
			set { flipImage = value; }
		}
		
		public override float ShowDuration
		{
			get { return showDuration; }
			set { showDuration = value; }
		}

		public override string ShowEaseType
		{
			get { return showEaseType; }
			set { showEaseType = value; }
		}

		public override float HideDuration
		{
			get { return hideDuration; }
			set { hideDuration = value; }
		}

		public override string HideEaseType
		{
			get { return hideEaseType; }
			set { hideEaseType = value; }
		}

		public override GameObject UIToggleButton
		{
			get { return uiToggleButton; }
			set { uiToggleButton = value; }
		}

		protected Vector3 startPosition;
		protected Vector3 endPosition;
		protected GameObject flipImage = null;
		protected GameObject uiElement = null;
		protected bool isLocked = false;
		protected BaseButton button = null;
		protected float showDuration = 0.15f;
		protected string showEaseType = "QuadIn";
		protected float hideDuration = 0.15f;
		protected string hideEaseType = "BackOut";
		/// <summary>
		/// Starts true to match Init, which snaps the panel to StartPosition.
		/// </summary>
		protected bool isHidden = true;
		protected GameObject uiToggleButton = null;
		/// <summary>
		/// Colliders under uiElement that count as inside the panel for the outside-click test in
		/// Update.
		/// </summary>
		protected List<Collider> containedColliders = new List<Collider>();

		public UIElementHideableStrategy()
		{
		}

		/// <summary>
		/// Requires UIElement to be set. A toggle button without a BaseButton gets one added, and
		/// each press starts ToggleHidden on this component.
		/// </summary>
		public override IEnumerator Init()
		{
			// Handle button
			if(UIToggleButton != null)
			{
				button = UIToggleButton.GetComponent<BaseButton>();
				if(button == null) {
					button = UIToggleButton.AddComponent<BaseButton>();
				}
				
				button.ButtonPressedEvent += (BaseButton btn) => 
				{
					StartCoroutine(ToggleHidden());
				};
			}
			
			// Build collider list for detecting outside clicks
			BuildColliderList(uiElement.transform);
			
			// Get hidden
			isHidden = true;
			ForceStartingPosition();
			yield return null;
		}
		
		/// <summary>
		/// Depth-first walk adding one Collider per transform, from the given transform and all its
		/// descendants. Colliders created later are not picked up, and a repeat call appends the
		/// same colliders again.
		/// </summary>
		protected void BuildColliderList(Transform transform)
		{
			if(transform.GetComponent<Collider>() != null)
			{
				containedColliders.Add(transform.GetComponent<Collider>());
			}
			
			foreach(Transform childTransform in transform)
			{
				BuildColliderList(childTransform);
			}
		}

		public void Update() 
		{
			// Nothing is checked while hidden, so clicks can only close an open panel.
			if(!isHidden)
			{
				bool hitOutsideElement = true;
				RaycastHit hit;
				// In touch mode, every current touch is raycast, and any hit on a contained
				// collider counts as inside.
				if(Input.multiTouchEnabled)
				{
					bool shouldCheckCount = false;
					Touch touch;
				
					for (int i = 0; i < Input.touchCount; ++i) {
						touch = Input.GetTouch(i);
						if(touch.phase == TouchPhase.Began) {
							shouldCheckCount = true;
						}
						
						if(RaycastManager.GetInstance().Raycast(touch.position, out hit))
						{
							if(containedColliders.Contains(hit.collider))
							{
								hitOutsideElement = false;
							}
						}
					}
					// The panel hides only if some touch began this frame and no touch hit the
					// panel. For example, a finger resting on the panel plus a new touch outside
					// keeps it open.
					hitOutsideElement = shouldCheckCount && hitOutsideElement;
				}
				else if(!Input.GetMouseButtonDown(0) || RaycastManager.GetInstance().Raycast((Vector2)Input.mousePosition, out hit) && containedColliders.Contains(hit.collider))
				{
					// In mouse mode the panel stays open unless the left button went down this
					// frame and the raycast either missed or hit a collider outside the list; &&
					// binds tighter than || in the condition above.
					hitOutsideElement = false;
				}
				
				if(hitOutsideElement) 
				{
					StartCoroutine(Hide());
				}
			}
		}

		/// <summary>
		/// isHidden is cleared before the tween, so further Show calls during the animation do
		/// nothing. An unknown ease name is logged and the tween keeps its default ease. The
		/// coroutine ends when the tween completes.
		/// </summary>
		public override IEnumerator Show()
		{
			if(isHidden && !isLocked) {
				isHidden = false;

				GoTween tween = uiElement.transform.localPositionTo(ShowDuration, EndPosition);
				try
				{
					tween.easeType = (GoEaseType)System.Enum.Parse(typeof(GoEaseType), ShowEaseType);
				}
				catch (System.ArgumentException)
				{
					PSLog.Log("UIElementHideableStrategy - easeType: [" + ShowEaseType + "] Not Defined in GoEaseType");
				}
				
				// Flip image
				if(FlipImage != null)
				{
					FlipImage.transform.localEularAnglesTo(0.1f, new Vector3(0, 0, 0));
				}

				yield return StartCoroutine(tween.waitForCompletion());
			}
		}


		/// <summary>
		/// Mirrors Show: it sets isHidden before tweening back to StartPosition, so repeated calls
		/// during the slide are no-ops.
		/// </summary>
		public override IEnumerator Hide()
		{
			if(!isHidden && !isLocked) {
				isHidden = true;

				GoTween tween = uiElement.transform.localPositionTo(HideDuration, StartPosition);
				try
				{
					tween.easeType = (GoEaseType)System.Enum.Parse(typeof(GoEaseType), HideEaseType);
				}
				catch (System.ArgumentException)
				{
					PSLog.Log("UIElementHideableStrategy - easeType: [" + HideEaseType + "] Not Defined in GoEaseType");
				}
				
				// Flip image
				if(FlipImage != null)
				{
					FlipImage.transform.localEularAnglesTo(0.1f, new Vector3(0, 0, 180));
				}

				yield return StartCoroutine(tween.waitForCompletion());
			}
		}

		/// <summary>
		/// Ignores isLocked and any running tween. The 0.01-second tween snaps the panel to
		/// StartPosition, and the flip image turns to 180 degrees.
		/// </summary>
		public override void ForceStartingPosition()
		{
			isHidden = true;
			GoTween tween = uiElement.transform.localPositionTo(0.01f, StartPosition);
			tween.easeType = GoEaseType.BackOut;
			
			// Flip image
			if(FlipImage != null)
			{
				FlipImage.transform.localEularAnglesTo(0.1f, new Vector3(0, 0, 180));
			}
		}

		/// <summary>
		/// Picks Show or Hide from the current isHidden and waits for that animation; locked, it
		/// yields nothing.
		/// </summary>
		public override IEnumerator ToggleHidden()
		{
			if(!isLocked)
			{
				if(isHidden) {
					yield return StartCoroutine(Show());
				}
				else {
					yield return StartCoroutine(Hide());
				}
			}
		}
		
		/// <summary>
		/// Only sets the flag, so a slide already running still finishes.
		/// </summary>
		public override IEnumerator Lock()
		{
			isLocked = true;
			yield return null;
		}

		public override IEnumerator UnLock()
		{
			isLocked = false;
			yield return null;
		}

	}
}
