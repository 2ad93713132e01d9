/*
 * Runs a jackpot win banner on screen. initilize clones the particle effect, parks the banner 2000
 * units above its resting spot and hooks up the collect button. It then waits for the progressive
 * controller's level data before styling the banner, end caps and letter sprites.
 * showWinCelebration blocks input, fades a mask in, starts effects and sound, and tweens the
 * banner down. Collecting counts the amount down to zero and then hides. Hiding tweens the banner
 * back up, tells the controller partway through, and resets the flags only at the end.
 */
using UnityEngine;
using System.Collections;

namespace DorveRo.MyVegas.Mobile.Meta.Progressive
{	
	public class ProgressiveWinCelebration : MonoBehaviour
	{
		//EFFECTS
		public GameObject effect;
		public GameObject BaseObject;
		
		public tk2dTextMesh numberText;
		public tk2dSprite alphaMask;
		
		public GameObject JackpotAnimator;
		public ScalingButton CollectButton;
		public GameObject InputBlocker;
		
		/// <summary>
		/// Clone of the effect prefab, parented to this object and shown or hidden with the
		/// celebration.
		/// </summary>
		protected GameObject effectInst;
		protected Vector3 BaseObjectPos;
		protected Vector3 BaseObjectPosHide;
		/// <summary>
		/// The mask's own alpha, captured in initilize and used as the fade-in target; it stays 1
		/// if no mask is found.
		/// </summary>
		protected float startingAlpha = 1.0f;

		//LETTERS
		public GameObject JackpotLetters;
		public GameObject BaseSprite;
		protected tk2dSlicedSprite spriteL;
		protected tk2dSlicedSprite spriteR;

		//FLAGS
		private bool														Activated;
		/// <summary>
		/// Last amount shown; the collect count-down starts from it.
		/// </summary>
		private long														Amount;
		/// <summary>
		/// Latches after the first processWin, so the count-down runs once per celebration.
		/// </summary>
		private bool														collectPressed;
		/// <summary>
		/// True while a hide runs, so repeated hideWinCelebration calls return early.
		/// </summary>
		private bool														hiding;
		private Coroutine													showRoutine;
		private Coroutine													hideRoutine;
		
		/// <summary>
		/// Must run before the first show, because showing relies on effectInst, the stored banner
		/// positions and the mask's starting alpha.
		/// </summary>
		public void initilize()
		{
			//Particles
			if(effect != null)
			{
				effectInst = (GameObject)Instantiate(effect);
				effectInst.transform.parent = this.transform;
				effectInst.transform.localPosition = new Vector3(0f, -850f, -600);
				effectInst.SetActive(false);

				// Emission stays off until coShowWinCelebration turns it back on.
				EffectsUtils.DisableEmissionOnAllChildEffects(effectInst);
			}
			
			if (BaseObject != null)
			{
				BaseObjectPos = BaseObject.transform.localPosition;
				// For example, a rest position with y 100 gives a hidden y of 2100.
				BaseObjectPosHide = new Vector3(BaseObjectPos.x, BaseObjectPos.y + 2000, BaseObjectPos.z);
				BaseObject.transform.localPosition = BaseObjectPosHide;
			}
			
			InputBlocker.SetActive(false);
			
			// The mask comes from a named child of the effect clone and replaces any mask set in
			// the inspector.
			GameObject alpha = effectInst.transform.FindChild("NP-alphaMask").gameObject;
			if (alpha != null)
			{
				alphaMask = alpha.GetComponent<tk2dSprite>();
			}
			
			if (alphaMask)
			{
				startingAlpha = alphaMask.color.a;
				// The mask starts fully transparent. With an authored alpha of 0.7, the later
				// fade-in runs from 0 to 0.7.
				alphaMask.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			}
			
			if (JackpotAnimator != null)
			{
				JackpotAnimator.SetActive(false);
			}
			
			if (CollectButton != null)
			{
				CollectButton.ButtonPressedEvent += OnCollectButtonPressed;
			}

			// Styling needs level data that may still be loading, so it runs as a coroutine.
			StartCoroutine(coInitilize());
		}

		public IEnumerator coInitilize()
		{
			//Ensure Level Data is present
			float progressiveSymbolTimer = 0.0f;

			// Polls each frame for up to 10 seconds of unscaled time, so a zero timeScale can't
			// stall the timer. On timeout it gives up and keeps the default styling.
			while (MetaControllers.GetInstance().ProgressiveController.progressiveLevelData == null)
			{
				progressiveSymbolTimer += Time.unscaledDeltaTime;
				
				if (progressiveSymbolTimer > 10)
				{
					yield break;
				}
				
				yield return null;
			}

			ProgressiveLevelData level = MetaControllers.GetInstance().ProgressiveController.progressiveLevelData;

			if(level != null)
			{
				//Setup Banner
				BaseSprite.transform.GetComponent<Renderer>().material.shader = Shader.Find("Custom/OverlayBlend");
				BaseSprite.transform.GetComponent<Renderer>().material.SetColor("_Color", level.BannerColor); 

				//Setup Endcaps
				Transform LeftObj = BaseSprite.transform.FindChild("LeftEdge");
				Transform RightObj = BaseSprite.transform.FindChild("RightEdge");

				if (LeftObj != null && RightObj != null)
				{
					spriteL = GameObjectUtils.AddAndPosition(level.EndCap, LeftObj.gameObject).GetComponent<tk2dSlicedSprite>();
					// Both ends use the same end-cap prefab. The right one is mirrored by its
					// negative x scale.
					spriteR = GameObjectUtils.AddAndPosition(level.EndCap, RightObj.gameObject).GetComponent<tk2dSlicedSprite>();
					spriteR.scale = new Vector3(-1.0f, 1.0f, 1.0f);
				}

				//Turn on Letters
				JackpotLetters.transform.parent.parent.gameObject.SetActive(true);

				#region Setup Letters
				// A letter's sprite is replaced only when the level supplies a texture for it. The
				// swaps happen while the letters' grandparent is switched on, and it is switched
				// off again afterward.
				if (level.JTex != null)
				{
					JackpotLetters.transform.FindChild("J").GetComponent<SpriteRenderer>().sprite = level.JTex;
				}
				
				if (level.ATex != null)
				{
					JackpotLetters.transform.FindChild("A").GetComponent<SpriteRenderer>().sprite = level.ATex;
				}
				
				if (level.CTex != null)
				{
					JackpotLetters.transform.FindChild("C").GetComponent<SpriteRenderer>().sprite = level.CTex;
				}
				
				if (level.KTex != null)
				{
					JackpotLetters.transform.FindChild("K").GetComponent<SpriteRenderer>().sprite = level.KTex;
				}
				
				if (level.PTex != null)
				{
					JackpotLetters.transform.FindChild("P").GetComponent<SpriteRenderer>().sprite = level.PTex;
				}
				
				if (level.OTex != null)
				{
					JackpotLetters.transform.FindChild("O").GetComponent<SpriteRenderer>().sprite = level.OTex;
				}
				
				if (level.TTex != null)
				{
					JackpotLetters.transform.FindChild("T").GetComponent<SpriteRenderer>().sprite = level.TTex;
				}
				#endregion

				//Turn off Letters
				JackpotLetters.transform.parent.parent.gameObject.SetActive(false);
			}
		}
		
		public void OnCollectButtonPressed(BaseButton btn)
		{
			// processWin runs before the collect event is dispatched.
			processWin();

			//Necessary to remove the jackpot improper highlight check
			GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.PROGRESSIVE_COLLECT_PRESSED, null);
		}

		public void processWin()
		{
			// Only the first call per celebration acts, whether it comes from the button or from
			// the hide path. The flag is cleared at the end of a hide or by a show that stops a
			// hide.
			if (!collectPressed)
			{
				//Set Chip Display to last completely updated chip total (prevents it from being wrong when no other effects are present and the balance has been updated)
				EventManager.OnUpdateChipDisplay(true, true);
				
				StartCoroutine(coOnCollectButtonPressed());
				collectPressed = true;
				CollectButton.SetButtonEnabled(false);
				CollectButton.ColorButtonDeactivated(true);
			}
		}
		
		public IEnumerator coOnCollectButtonPressed()
		{
			// The count-down uses scaled time over 1.5 seconds. t is clamped so the last frame
			// passes a fraction of exactly 1 before the loop breaks.
			float time = 1.5f;
			float t = 0;
			
			while (true)
			{
				t += Time.deltaTime;
				if (t > time)
				{
					t = time;
				}
				
				tk2dTextMeshUtils.SetText(numberText, ((long)NumberUtil.LerpValue((decimal)(t / time), Amount, 0)).formatNumber());
				
				if (t >= time)
					break;
				
				yield return null;
			}
			
			//Leave it up for a moment
			yield return new WaitForSeconds(0.5f);
			
			//Start Hide
			hideWinCelebration();
		}

		public void showWinCelebration(long amount)
		{
			//Resolve and show winning amount
			if (numberText != null)
			{
				// Amount is stored only when a text mesh exists, so without one the count-down
				// starts from the previous value.
				Amount = amount;
				tk2dTextMeshUtils.SetText(numberText, amount.formatNumber());
			}

			//Staring CoShow
			if (hideRoutine != null)
			{
				// A hide that is stopped partway never reaches its own reset. Clearing hiding and
				// collectPressed here keeps later hides and collects from being ignored.
				StopCoroutine(hideRoutine);
				hiding = false;
				collectPressed = false;
				CollectButton.SetButtonEnabled(true);
				CollectButton.ColorButtonDeactivated(false);
			}
			showRoutine = StartCoroutine(coShowWinCelebration());
		}
	
		public void hideWinCelebration()
		{
			//Starting CoHide
			if (hiding)
			{
				return;
			}
			if (showRoutine != null)
			{
				// Stopping the show keeps its delayed fade, effects and tween from starting after
				// the hide begins.
				StopCoroutine(showRoutine);
			}
			hideRoutine = StartCoroutine(coHideWinCelebration());
		}

		protected IEnumerator coShowWinCelebration()
		{
			// coHideWinCelebration does nothing unless this flag is set, so a hide before any show
			// is a no-op.
			Activated = true;
			InputBlocker.SetActive(true);
			
			//Wait for a bit because no one could see it earlier.
			yield return new WaitForSeconds(1.35f);
			
			//Fade in Alpha Mask
			if (alphaMask != null)
			{
				StopCoroutine("coFadeAlphaMaskOut");
				// Effects and the banner tween wait for the fade-in to finish.
				yield return StartCoroutine(coFadeAlphaMaskIn());
			}
			
			//Turn on Effects
			EffectsUtils.EnableEmissionOnAllChildEffects(effectInst);
			effectInst.SetActive(true);
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_prog_jackpot_celebration, 0.5f, 0f, false, true, null, null);

			JackpotAnimator.SetActive(true);
			
			//Trigger Animation
			BaseObject.transform.localPositionTo(0.6f, BaseObjectPos).easeType = GoEaseType.BackInOut;

			//Wait for banner to reach final position
			yield return null;
		}
		
		protected IEnumerator coHideWinCelebration()
		{
			if (Activated)
			{
				hiding = true;
				// If collect wasn't pressed, this starts the count-down. About 2 seconds later it
				// calls hideWinCelebration, which returns early because hiding is already true.
				processWin();
				
				BaseObject.transform.localPositionTo(0.6f, BaseObjectPosHide).easeType = GoEaseType.BackInOut;
				EffectsUtils.DisableEmissionOnAllChildEffects(effectInst);
				
				if (alphaMask != null)
				{
					StopCoroutine("coFadeAlphaMaskOut");
					yield return StartCoroutine(coFadeAlphaMaskOut());
				}

				// After the 0.5 second mask fade, the controller is notified 1.2 seconds later.
				// The animator and effects are switched off 2.4 seconds after that.
				yield return new WaitForSeconds(1.2f);

				//Send completion event
				MetaControllers.GetInstance().ProgressiveController.handleWinCelebrationComplete();

				yield return new WaitForSeconds(2.4f);

				JackpotAnimator.SetActive(false);
				effectInst.SetActive(false);
				
				yield return null;
				
				//Re-Show button HUD
				if (gameObject.GetComponent<HUDItem>())
				{
					// Shows the HUD item again only if this object carries one.
					gameObject.GetComponent<HUDItem>().Show();
				}
				
				// The flags and button reset only at the very end; a new show stops any hide
				// still running.
				Activated = false;
				hiding = false;
				collectPressed = false;
				CollectButton.SetButtonEnabled(true);
				CollectButton.ColorButtonDeactivated(false);
				InputBlocker.SetActive(false);

				//Send Celebration Completed Event
				GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.PROGRESSIVE_WIN_CELEBRATION_HIDDEN, null);
			}
		}

		/// <summary>
		/// Fades from whatever alpha the mask has now, such as partway through a fade-out, up to
		/// startingAlpha over 0.5 seconds of scaled time.
		/// </summary>
		protected IEnumerator coFadeAlphaMaskIn()
		{
			if (alphaMask != null)
			{
				float time = 0.5f;
				float currentTime = 0;
				float currentAlpha = alphaMask.color.a;
				
				while (true)
				{
					currentTime += Time.deltaTime;
					
					if (currentTime > time)
					{
						currentTime = time;
					}
					
					// The clamp at 1136 makes the last frame land exactly on startingAlpha.
					alphaMask.color = new Color(1.0f, 1.0f, 1.0f, (float)(NumberUtil.LerpValue((decimal)(currentTime / time), (decimal)currentAlpha, (decimal)startingAlpha)));
					
					if (currentTime >= time)
					{
						break;
					}
					
					yield return null;
				}
			}
		}
		
		/// <summary>
		/// Mirrors the fade-in, but its target alpha is 0.
		/// </summary>
		protected IEnumerator coFadeAlphaMaskOut()
		{
			if (alphaMask != null)
			{
				float time = 0.5f;
				float currentTime = 0;
				float currentAlpha = alphaMask.color.a;
				
				while (true)
				{
					currentTime += Time.deltaTime;
					
					if (currentTime > time)
					{
						currentTime = time;
					}
					
					alphaMask.color = new Color(1.0f, 1.0f, 1.0f, (float)(NumberUtil.LerpValue((decimal)(currentTime / time), (decimal)currentAlpha, 0)));
					
					if (currentTime >= time)
					{
						break;
					}
					
					yield return null;
				}
			}
		}
	}
}
