using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lever that triggers a spin: dragging a finger rotates the crank, releasing on it plays a full
/// pull, and releasing off it swings the crank back.
/// </summary>
public class MegaLuckySlotCrank : SpinButton {
	protected Transform Crank;
	
	/// <summary>
	/// Last two pointer y values; their difference is the drag step used by CrankRotate.
	/// </summary>
	private float FingerPos1; // previous
	private float FingerPos2; // current
	private Quaternion OriginalRotation;
	/// <summary>
	/// Set while CrankReset or CrankCancel runs, so only one of those animations plays at a time.
	/// </summary>
	private bool OnlyOne;
	tk2dTextMesh ticketText;

	protected override void Awake(){
		base.Awake();
		Crank = transform.Find("Crank");
		OriginalRotation = Crank.rotation;
		ticketText = transform.FindChild("OneTicketPlease/Text").GetComponent<tk2dTextMesh>();
	}


	public override void SetColor(Color target) {
		//nop here
		gameObject.SetActive(true);
	}
	public override void SetButtonEnabledWithColor (bool isEnabled, Color color) {
		// Repeated calls with the same state return early, so the glow emission is toggled only on
		// a real change.
		if (isEnabled == IsEnabled) {
			return;
		}
		if (isEnabled) {
			IsAcceptingInput = true;
			ChangeState (ButtonStateEnum.Up, false, false);
			// Tried getting the extends to keep playing when disabled, so that the buttons pulse instead of disabled.
			ParticleSystem.EmissionModule pm = transform.Find ("Crank/PawGlow").GetComponent<ParticleSystem>().emission; 
			pm.enabled = true;
		} else {
			ChangeState (ButtonStateEnum.Disabled, true, true);
			ParticleSystem.EmissionModule pm = transform.Find ("Crank/PawGlow").GetComponent<ParticleSystem>().emission; 
			pm.enabled = false;
		}
	}

	protected override bool HandlePress () {
		bool ret = true;
		if (IsAcceptingInput) {
			Vector3 mousePosition = Vector3.zero;
			bool useTouchInput = true;

			if (!Input.GetMouseButton (0))
				useTouchInput = false;

			mousePosition = Input.mousePosition;
			RaycastHit hit;

			bool hitCollider = ColliderHit (mousePosition, out hit);
			if (hitCollider) {

				bool finger = true;
				if (Input.multiTouchEnabled && Input.touchCount != 1)
					finger = false;

				// Every frame over the collider shifts the pair, so the rotation step is the y
				// movement since the previous frame.
				FingerPos1 = FingerPos2;
				FingerPos2 = mousePosition.y;
				if(m_curState == BaseButton.ButtonStateEnum.Up)
				{
					CrankRotate(FingerPos1, FingerPos2);
				}
				// Only one time, to be executed in Press.Finger.begin
				if (!m_buttonWasPressedDown && finger) {
					if (m_curState != BaseButton.ButtonStateEnum.Up) {
						ChangeState (ButtonStateEnum.Down, true, true);
					}
					m_buttonWasPressedDown = true;
				}
			} else {
				// up
				if (m_curState != BaseButton.ButtonStateEnum.Up) {
					ChangeState (ButtonStateEnum.Up, true, true);
				}
				if(!OnlyOne && Crank.localRotation != OriginalRotation){ 
					OnlyOne = true;
					StartCoroutine(CrankCancel());
				}
				ret = false;
			}

			// Exiting HandlePress from here could leak input to Press.cs
			if (useTouchInput) {
				// While the mouse button or touch is down this returns here, so the pressed state
				// and pull animation happen only on release over the collider.
				return false;
			}
			
			if (ret) {
				if (m_buttonWasPressedDown) {
					ChangeState (ButtonStateEnum.Pressed, true, true);
					if(!OnlyOne){
						OnlyOne = true;
						StartCoroutine(CrankReset());
					}
					// Only reset the "Press Wait Timer" if we have actually pressed the button 
					if (gameObject.activeInHierarchy && IsWaitingBetweenPresses()) {
						ResetPressWaitTimer ();
					}
				}
			} else {
				m_buttonWasPressedDown = false;
			}
		} //end IsAcceptingInput

		// This fixes issues where you could get stuck "Down" if the button toggled between IsToggled
		// while it was in the Down state, and would keep restting to Down but never reletting to Up
		// when the touch ended.  Instead, this behaviour will implicitly force the button back to "Up"
		// if needed.
		if (!(m_curState == BaseButton.ButtonStateEnum.Disabled || m_curState == BaseButton.ButtonStateEnum.Up))
		{
			m_buttonWasPressedDown = false;
			ChangeState (ButtonStateEnum.Up, true, true);				
		}

		return true; 
	}


	/// <summary>
	/// A drag down of 10 pixels gives movement 10 and turns the crank 10 degrees down; it is
	/// clamped between rest and the fully pulled pose.
	/// </summary>
	private void CrankRotate(float origin, float current)
	{
		float movement = origin-current;
		Crank.Rotate(-movement, 0, 0);
		// Quaternion x is read directly: above 0 means past rest, below -0.60 past the pulled
		// limit.
		if (Crank.localRotation.x > 0 && movement < 0) {
			Crank.localRotation = OriginalRotation;
		} else if (Crank.localRotation.x < -0.60 && movement > 0) {
			Crank.localRotation = new Quaternion(-0.6585046f, 0, 0, 0.7525768f);
		}
	}

	private IEnumerator CrankReset() {
		Quaternion final = new Quaternion(-0.6585046f, 0, 0, 0.7525768f);
		// First eases to the pulled pose until x passes -0.65, then back to rest until x is above
		// -0.01; each step covers 10% of the remaining gap.
		while (Crank.transform.localRotation.x > -0.65) {
			Crank.transform.localRotation = Quaternion.Lerp(Crank.localRotation, final, 0.1f);
			yield return new WaitForEndOfFrame();
		}
		while (Crank.transform.localRotation.x < -0.01f) {
			Crank.transform.localRotation = Quaternion.Lerp(Crank.localRotation, OriginalRotation, 0.1f);
			yield return new WaitForEndOfFrame();
		}
		OnlyOne = false;
	}

	private IEnumerator CrankCancel() {
		// Exact quaternion equality ends the loop only when lerping lands on OriginalRotation.
		while (Crank.localRotation != OriginalRotation) {
			Crank.transform.localRotation = Quaternion.Lerp(Crank.localRotation, OriginalRotation, 0.1f);
			yield return new WaitForEndOfFrame();
		}
		OnlyOne = false;
	}

	/// <summary>
	/// Empty on purpose: the crank does not scale like a normal spin button.
	/// </summary>
	protected override void ScaleButtonUp()
	{
	}
	
	protected override IEnumerator coScale ()
	{
		yield return null;
	}

	public void ChangeTicketText(int ticketCost) {
		tk2dTextMeshUtils.SetText(ticketText, ticketCost.ToString());
	}
}
