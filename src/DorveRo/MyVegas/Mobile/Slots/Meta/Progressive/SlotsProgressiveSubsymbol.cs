/*
 * Drives one progressive-jackpot subsymbol tile. initilize resizes its sliced sprites against base
 * sizes of 256 wide and 80 high, moves the corner gems, edge effects and amount text to match, and
 * skins textures, gem colors and JACKPOT letter sprites from a ProgressiveLevelData. showEffect
 * and hideEffect share the current and new effect fields: showEffect first calls hideEffect, picks
 * a top/bottom effect prefab pair by reel index, clones both under this object and plays the
 * Animator's "On" state, while hideEffect stops the clones' particle emission and enables their
 * ObjectDestroyTimer. Update rewrites the amount text every frame from the progressive
 * controller's cached value.
 */
using UnityEngine;
using DorveRo.MyVegas.Mobile.Meta.Progressive;


namespace DorveRo.MyVegas.Mobile.Slots.Meta.Progressive
{
	public class SlotsProgressiveSubsymbol : MonoBehaviour
	{
		/// <summary>
		/// Cached values at or above this bound show OVER_BOUNDS_JACKPOT_TEXT instead of a
		/// formatted number; e.g. 99,999,999 is formatted, 100,000,000 is not.
		/// </summary>
		private const int PROGRESSIVE_TEXT_UPPER_BOUND = 100000000;
		private const string OVER_BOUNDS_JACKPOT_TEXT = "JACKPOT";

		/// <summary>
		/// Played to "On" in showEffect and "Off" in hideEffect; while it is null no effect clones
		/// are created or cleaned up.
		/// </summary>
		public Animator currentAnimation;
		
		/// <summary>
		/// Prefab pairs chosen by reel index in showEffect: reels 0 and 1 use small, 2 and 3
		/// medium, 4 large, and any other index the winner pair.
		/// </summary>
		public GameObject smallEffectTop;
		public GameObject smallEffectBot;
		public GameObject mediumEffectTop;
		public GameObject mediumEffectBot;
		public GameObject largeEffectTop;
		public GameObject largeEffectBot;
		public GameObject winnerEffecTop;
		public GameObject winnerEffectBot;
		public tk2dTextMesh progressiveText;

		/// <summary>
		/// Prefab pair chosen by the last showEffect; a non-null pair tells hideEffect that clones
		/// exist to clean up.
		/// </summary>
		private GameObject currentEffectTop;
		private GameObject currentEffectBot;
		/// <summary>
		/// Live clones of the current prefabs, parented to this object; hideEffect sets them back
		/// to null after enabling their destroy timers.
		/// </summary>
		private GameObject newEffectTop;
		private GameObject newEffectBot;
		
		public GradientController innerGradient;
		public tk2dSlicedSprite topSprite;
		public tk2dSlicedSprite innerSprite;
		public GameObject TopEffect;
		public GameObject BottomEffect;
		public GameObject[] cornerGems;
		public GameObject TopEffectGo;
		public GameObject TopLeftGem;
		public GameObject TopRightGem;
		public GameObject BottomEffectGo;
		public GameObject BottomLeftGem;
		public GameObject BottomRightGem;
		public GameObject JackpotLetters;

		/// <summary>
		/// Stay -1 until initilize gets a non-zero value; showEffect offsets the clones by half of
		/// spriteHeight, so with the default the top clone lands at y -0.5 and the bottom at +0.5.
		/// </summary>
		public float spriteWidth = -1 ;
		public float spriteHeight = -1;

		/// <summary>
		/// A zero width or height leaves that axis alone; a non-zero value is a target size, and
		/// only its difference from the base is added to the current sprite dimensions, so a second
		/// call adds that difference again.
		/// </summary>
		public void initilize(Color start, Color end, float spriteWidth, float spriteHeight, ProgressiveLevelData level)
		{

			if(spriteWidth != 0)
			{
				this.spriteWidth = spriteWidth;
				// From here spriteWidth is the extra width over 256; e.g. 300 adds 44 to both
				// sprites, while 256 adds nothing but still repositions the gems and sets the
				// borders.
				spriteWidth -= 256;

				innerSprite.dimensions = new Vector2(innerSprite.dimensions.x + spriteWidth, innerSprite.dimensions.y);
				topSprite.dimensions = new Vector2(topSprite.dimensions.x + spriteWidth, topSprite.dimensions.y);
				// Gems sit 24 units inside each edge of the widened sprite.
				TopLeftGem.transform.localPosition = new Vector3(-(topSprite.dimensions.x/2) + 24, TopLeftGem.transform.localPosition.y, TopLeftGem.transform.localPosition.z);
				TopRightGem.transform.localPosition = new Vector3(topSprite.dimensions.x/2 - 24, TopRightGem.transform.localPosition.y, TopRightGem.transform.localPosition.z);
				BottomLeftGem.transform.localPosition = new Vector3(-(topSprite.dimensions.x/2) + 24, BottomLeftGem.transform.localPosition.y, BottomLeftGem.transform.localPosition.z);
				BottomRightGem.transform.localPosition = new Vector3(topSprite.dimensions.x/2 - 24, BottomRightGem.transform.localPosition.y, BottomRightGem.transform.localPosition.z);
				innerSprite.borderLeft = 0.5f;
				innerSprite.borderRight = 0.5f;
				topSprite.borderLeft = 0.5f;
				topSprite.borderRight = 0.5f;

			}

			if(spriteHeight != 0)
			{
				this.spriteHeight = spriteHeight;
				// From here spriteHeight holds the extra height over 80. The width is left as is.
				spriteHeight -= 80;

				innerSprite.dimensions = new Vector2(innerSprite.dimensions.x, innerSprite.dimensions.y + spriteHeight);
				topSprite.dimensions = new Vector2(topSprite.dimensions.x, topSprite.dimensions.y + spriteHeight);
				// The effects move apart by half the extra height each; e.g. height 300 gives 220
				// extra, moving the top effect up 110 and the bottom effect and the text down 110.
				TopEffect.transform.localPosition = new Vector3(TopEffect.transform.localPosition.x, TopEffect.transform.localPosition.y + (spriteHeight/2), TopEffect.transform.localPosition.z);
				BottomEffect.transform.localPosition = new Vector3(BottomEffect.transform.localPosition.x, BottomEffect.transform.localPosition.y - (spriteHeight/2), BottomEffect.transform.localPosition.z);
				
				progressiveText.transform.localPosition = new Vector3(progressiveText.transform.localPosition.x, progressiveText.transform.localPosition.y - (spriteHeight/2), progressiveText.transform.localPosition.z);
			}

			// A null level keeps the prefab's textures, colors and letters; each item is replaced
			// only when the level supplies it, so a level can override any subset.
			if(level != null)
			{
				if(level.SubSymbolTop != null && TopEffectGo.GetComponent<Renderer>() != null)
				{
					TopEffectGo.GetComponent<Renderer>().material.mainTexture = level.SubSymbolTop;
				}

				if(level.SubSymbolBottom != null && BottomEffectGo.GetComponent<Renderer>() != null)
				{
					BottomEffectGo.GetComponent<Renderer>().material.mainTexture = level.SubSymbolBottom;
				}

				// Entries without a tk2dSprite are skipped; the others all take the level's gem
				// color.
				foreach(GameObject obj in cornerGems)
				{
					if(obj.GetComponent<tk2dSprite>() != null)
					{
						obj.GetComponent<tk2dSprite>().color = level.GemColor;
					}
				}

				// Each letter is found by a child of JackpotLetters named after it, so those child
				// names must stay J, A, C, K, P, O and T.
				if(level.JTex != null)
				{
					JackpotLetters.transform.FindChild("J").GetComponent<SpriteRenderer>().sprite = level.JTex;
				}

				if(level.ATex != null)
				{
					JackpotLetters.transform.FindChild("A").GetComponent<SpriteRenderer>().sprite = level.ATex;
				}

				if(level.CTex != null)
				{
					JackpotLetters.transform.FindChild("C").GetComponent<SpriteRenderer>().sprite = level.CTex;
				}

				if(level.KTex != null)
				{
					JackpotLetters.transform.FindChild("K").GetComponent<SpriteRenderer>().sprite = level.KTex;
				}

				if(level.PTex != null)
				{
					JackpotLetters.transform.FindChild("P").GetComponent<SpriteRenderer>().sprite = level.PTex;
				}

				if(level.OTex != null)
				{
					JackpotLetters.transform.FindChild("O").GetComponent<SpriteRenderer>().sprite = level.OTex;
				}

				if(level.TTex != null)
				{
					JackpotLetters.transform.FindChild("T").GetComponent<SpriteRenderer>().sprite = level.TTex;
				}
			}
		}

		/// <summary>
		/// Calling hideEffect first keeps at most one clone pair alive. The layer goes to each
		/// JACKPOT letter and to each clone and its direct children, not to deeper descendants.
		/// </summary>
		public void showEffect(int reel, int layer)
		{
			hideEffect();

			foreach(Transform objTransform in JackpotLetters.transform)
			{
				objTransform.gameObject.layer = layer;
			}

			// Reels 0 to 4 each play their own index sound at half volume; any other value, such
			// as 5, picks the winner pair and plays no sound.
			switch(reel)
			{
			case 0:
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_prog_index_01, 0.5f);
				currentEffectTop = smallEffectTop;
				currentEffectBot = smallEffectBot;
				break;
			case 1:
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_prog_index_02, 0.5f);
				currentEffectTop = smallEffectTop;
				currentEffectBot = smallEffectBot;
				break;
			case 2:
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_prog_index_03, 0.5f);
				currentEffectTop = mediumEffectTop;
				currentEffectBot = mediumEffectBot;
				break;
			case 3:
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_prog_index_04, 0.5f);
				currentEffectTop = mediumEffectTop;
				currentEffectBot = mediumEffectBot;
				break;
			case 4:
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_prog_index_05, 0.5f);
				currentEffectTop = largeEffectTop;
				currentEffectBot = largeEffectBot;
				break;
			default:
				currentEffectTop = winnerEffecTop;
				currentEffectBot = winnerEffectBot;
				break;
			}

			// Nothing is cloned when the Animator or either chosen prefab is missing.
			if(currentAnimation != null && currentEffectTop != null && currentEffectBot != null)
			{
				currentAnimation.Play("On");
				newEffectTop = GameObject.Instantiate(currentEffectTop) as GameObject;
				newEffectTop.layer = layer;
				foreach(Transform child in newEffectTop.transform)
				{
					child.gameObject.layer = layer;
				}
				// The clone is parented first and its local position zeroed, so the offset below
				// is measured from this object's origin; e.g. spriteHeight 300 puts the top clone
				// at y 150 and the bottom at -150.
				newEffectTop.transform.parent = this.transform;
				newEffectTop.transform.localPosition = new Vector3(0,0,0);
				newEffectTop.transform.localPosition = new Vector3(0, newEffectTop.transform.localPosition.y + (spriteHeight/2), 0);
				newEffectBot = GameObject.Instantiate(currentEffectBot) as GameObject;
				newEffectBot.layer = layer;
				foreach(Transform child in newEffectBot.transform)
				{
					child.gameObject.layer = layer;
				}
				newEffectBot.transform.parent = this.transform;
				newEffectBot.transform.localPosition = new Vector3(0,0,0);
				newEffectBot.transform.localPosition = new Vector3(0, newEffectBot.transform.localPosition.y - (spriteHeight/2), 0);
				newEffectTop.SetActive(true);
				newEffectBot.SetActive(true);
			}
		}

		/// <summary>
		/// Returns early unless an effect pair was chosen and the Animator exists, so it can be
		/// called when nothing is showing. Emission is turned off instead of destroying the clones,
		/// so particles already emitted can finish; each clone prefab must carry an
		/// ObjectDestroyTimer.
		/// </summary>
		public void hideEffect()
		{
			if(currentAnimation != null && currentEffectTop != null && currentEffectBot != null)
			{
				currentAnimation.Play("Off");

				ParticleSystem[] particles = newEffectTop.GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem particle in particles)
				{
					var emission = particle.emission;
					emission.enabled = false;
				}
				
				particles = newEffectBot.GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem particle in particles)
				{
					var emission = particle.emission;
					emission.enabled = false;
				}

				newEffectTop.GetComponent<ObjectDestroyTimer>().enabled = true;
				newEffectBot.GetComponent<ObjectDestroyTimer>().enabled = true;
				// With these cleared, a second call returns at the check above.
				currentEffectTop = null;
				currentEffectBot = null;
				newEffectTop = null;
				newEffectBot = null;
			}
		}

		/// <summary>
		/// Polls the controller every frame and does nothing while progressiveText is null; the
		/// value is cast to long before the bound check.
		/// </summary>
		public void Update()
		{
			if(progressiveText != null)
			{
				long progressiveCachedValue = (long)MetaControllers.GetInstance().ProgressiveController.getProgressiveCachedValue();
				string tempText = OVER_BOUNDS_JACKPOT_TEXT;
				if(progressiveCachedValue < PROGRESSIVE_TEXT_UPPER_BOUND)
				{
					tempText = Util.formatNumber(progressiveCachedValue);
				}
				tk2dTextMeshUtils.SetText(progressiveText, tempText);
			}
		}
	}
}
