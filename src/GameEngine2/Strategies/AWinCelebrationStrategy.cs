/*
 * Plays the chip "doober" burst shown after a win and declares the settings contracts for win
 * celebrations. For each start position, ChipDoobersStrategy builds a burst effect and a return
 * effect at that spot, one position after another. It restarts the burst's particles at once and
 * passes the chip amount to the return effect's fly script. Every built object goes into one
 * shared clear list, and after the last position plus Duration seconds, ClearEffects destroys them
 * all. AWinCelebrationStrategy holds a reference to such a doober strategy, so a celebration can
 * start doobers without knowing how they are built.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace GameEngine2.Strategies
{
    /// <summary>
    /// Contract for chip doober playback: where the assets are loaded from, how long effects stay
    /// before cleanup, and a coroutine that runs the doobers plus a method that tears them down.
    /// </summary>
    public abstract class AChipDoobersStrategy : AViewStrategy
    {
        #region PUBLIC VIRTUAL VARIABLES
        /// <summary>
        /// Declared as virtual auto-properties; ChipDoobersStrategy overrides them with backing
        /// fields that carry defaults.
        /// </summary>
        public virtual string BundleName { get; set; }
        public virtual string DooberBurstEffectPathName { get; set; }
        public virtual string DoobersReturnEffectPathName { get; set; }
        public virtual float Duration { get; set; }
        #endregion PUBLIC VIRTUAL VARIABLES

        #region PUBLIC ABSTRACT METHODS
        /// <summary>
        /// In ChipDoobersStrategy, positions gives one effect pair per element and amount is passed
        /// to the fly script as a particle count.
        /// </summary>
        public abstract IEnumerator DooberChips(Vector3[] positions, int amount);
        public abstract void ClearEffects();
        #endregion PUBLIC ABSTRACT METHODS
    }

    /// <summary>
    /// Settings and entry points for a tiered win celebration (small, medium, huge, epic). Concrete
    /// strategies read these properties while sequencing effects, sounds and chip doobers.
    /// </summary>
    public abstract class AWinCelebrationStrategy : AViewStrategy
    {
        #region PUBLIC VIRTUAL VARIABLES
        /// <summary>
        /// When null, WinCelebrationStrategy skips both the doober step and the waits tied to it.
        /// </summary>
        public virtual AChipDoobersStrategy ChipDoobersStrategy { get; set; }
        public virtual string ChipWinSmallSoundName { get; set; }
        public virtual string ChipWinMediumSoundName { get; set; }
        public virtual string ChipWinHugeSoundName { get; set; }
        public virtual string ChipWinEpicSoundName { get; set; }
        public virtual string EpicWindowAppearSoundName { get; set; }

        public virtual string BundleName { get; set; }
        public virtual string SmallWinExplosionEffectPathName { get; set; }
        public virtual string SmallWinTextEffectPathName { get; set; }
        public virtual string MediumWinExplosionEffectPathName { get; set; }
        public virtual string MediumWinTextEffectPathName { get; set; }
        public virtual string HugeWinExplosionEffectPathName { get; set; }
        public virtual string HugeWinTextEffectPathName { get; set; }
        public virtual string EpicWinExplosionEffectPathName { get; set; }
        public virtual string EpicWinTextEffectPathName { get; set; }
        public virtual float TextEffectZOffset { get; set; }
        public virtual float ChipEffectZOffset { get; set; }
        public virtual float TextEffectScaleDuration { get; set; }
        public virtual string ChipWaterfallPathName { get; set; }
        public virtual string ChipColliderPathName { get; set; }
        public virtual string FireworksEffectPathName { get; set; }
        public virtual float UpdateChipDisplayDuration { get; set; }

        /// <summary>
        /// WinCelebrationStrategy.Play picks one entry at random for the chosen tier; an empty list
        /// plays no extra sound.
        /// </summary>
        public virtual List<string> SmallWinSoundNames { get; set; }
        public virtual List<string> MediumWinSoundNames { get; set; }
        public virtual List<string> LargeWinSoundNames { get; set; }
        public virtual List<string> EpicWinSoundNames { get; set; }
        public virtual float ChipDoobersXOffsetMultiplier { get; set; }
        public virtual float ChipDoobersYOffsetMultiplier { get; set; }
        public virtual float ChipDoobersZ { get; set; }
        public virtual float ChipWaterfallZ { get; set; }
        public virtual float ChipColliderYOffset { get; set; }
        public virtual float ChipColliderYOffsetMultiplier { get; set; }
        public virtual float ChipColliderZ { get; set; }
        /// <summary>
        /// Passed as the amount argument of DooberChips for that tier.
        /// </summary>
        public virtual int MediumChipsToDoober { get; set; }
        public virtual int HugeChipsToDoober { get; set; }
        public virtual int EpicChipsToDoober { get; set; }
        public virtual float HideTextDelay { get; set; }
        public virtual float UpdateChipsDelay { get; set; }
        public virtual float HugeWinTextDuration { get; set; }
        public virtual float EpicWinTextDuration { get; set; }
        public virtual float HugeChipWaterfallEmissionRate { get; set; }
        public virtual float EpicChipWaterfallEmissionRate { get; set; }
        public virtual float ChipWaterfallDuration { get; set; }
        public virtual bool IsPlaying { get; set; }
        #endregion PUBLIC VIRTUAL VARIABLES

        #region PUBLIC ABSTRACT METHODS
        public abstract void Init();
        public abstract IEnumerator Play();
        public abstract void ClearEffects();
        public abstract void ClearEpicWinEffects();
        #endregion PUBLIC ABSTRACT METHODS
    }

    public class ChipDoobersStrategy : AChipDoobersStrategy
    {
        #region PROTECTED VARIABLES
        /// <summary>
        /// Shared by every running DooberChips call. A ClearEffects from one run also destroys
        /// objects that another run still in progress has added.
        /// </summary>
        protected List<GameObject> objectClearList = new List<GameObject>();

        protected string bundleName = "main";
        protected string dooberBurstEffectPathName = "prefabs/widgets/Doober_Starting_Burst";
        protected string doobersReturnEffectPathName = "prefabs/widgets/Doobers_Return";

        /// <summary>
        /// Seconds to wait after the last position's effects are built before destroying
        /// everything.
        /// </summary>
        protected float duration = 3.0f;
        #endregion PROTECTED VARIABLES

        #region PUBLIC VARIABLES
        public override string BundleName
        {
            get { return bundleName; }
            set
            {
                bundleName = value;
            }
        }

        public override string DooberBurstEffectPathName
        {
            get { return dooberBurstEffectPathName; }
            set
            {
                dooberBurstEffectPathName = value;
            }
        }

        public override string DoobersReturnEffectPathName
        {
            get { return doobersReturnEffectPathName; }
            set
            {
                doobersReturnEffectPathName = value;
            }
        }

        public override float Duration
        {
            get { return duration; }
            set { duration = value; }
        }
        #endregion PUBLIC VARIABLES

        #region PUBLIC METHODS
        /// <summary>
        /// Total time is the build time for all positions plus Duration. For example, 3 positions
        /// with Duration 3 build 6 objects and clear them about 3 s after the last build.
        /// </summary>
        public override IEnumerator DooberChips(Vector3[] positions, int amount)
        {
            for (int i = 0; i < positions.Length; i++)
            {
                // Waiting on each effect coroutine builds positions strictly in order rather than
                // in parallel.
                yield return StartCoroutine(coCreateWinDooberEffect(positions[i], amount));
            }

            yield return new WaitForSeconds(Duration);

            // Cleanup runs only if this coroutine is not stopped before the wait ends.
            ClearEffects();
        }

        /// <summary>
        /// Entries that Unity has already destroyed compare equal to null and are skipped. The list
        /// is then replaced rather than cleared.
        /// </summary>
        public override void ClearEffects()
        {
            if (objectClearList != null)
            {
                foreach (var gameObject in objectClearList)
                {
                    if (gameObject != null)
                    {
                        Object.Destroy(gameObject);
                    }
                }
                objectClearList = new List<GameObject>();
            }
        }
        #endregion PUBLIC METHODS

        #region PROTECTED METHODS
        protected void CreateWinDooberEffect(Vector3 worldPos, float numOfParticles)
        {
            StartCoroutine(coCreateWinDooberEffect(worldPos, numOfParticles));
        }

        /// <summary>
        /// Builds the two effects one after the other and configures them only after both builds
        /// finish.
        /// </summary>
        protected IEnumerator coCreateWinDooberEffect(Vector3 position, float numOfParticles)
        {
            GameObject dooberBurst = null;
            GameObject doobersReturn = null;

            // The callback keeps only a non-null result, so a failed build leaves the local null
            // and its setup block below is skipped.
            yield return GameEngine2.GameObjectUtilities.BuildGameObject(BundleName, DooberBurstEffectPathName, (returnValue) =>
            {
                if (returnValue != null)
                {
                    dooberBurst = returnValue;
                }
            }, null, position, GameEngine2.GameObjectUtilities.LAYER.SYMBOL_OVERLAY);
            yield return GameEngine2.GameObjectUtilities.BuildGameObject(BundleName, DoobersReturnEffectPathName, (returnValue) =>
            {
                if (returnValue != null)
                {
                    doobersReturn = returnValue;
                }
            }, null, position, GameEngine2.GameObjectUtilities.LAYER.SYMBOL_OVERLAY);

            if (dooberBurst != null)
            {
                // Passing true includes inactive child particle systems. A zero start delay makes
                // every one of them emit as soon as Play is called.
                ParticleSystem[] particleSystems = dooberBurst.GetComponentsInChildren<ParticleSystem>(true);
                if (particleSystems != null)
                {
                    foreach (var particleSystem in particleSystems)
                    {
                        particleSystem.startDelay = 0.0f;
                        particleSystem.Play();
                    }
                }
                AddObjectToClearList(dooberBurst);
            }

            if (doobersReturn != null)
            {
                // Only configured when the prefab carries this script; the object is added to the
                // clear list either way.
                DooberFlyAnimationScriptBase dooberFlyAnimationScript = doobersReturn.GetComponent<DooberFlyAnimationScriptBase>();
                if (dooberFlyAnimationScript != null)
                {
                    dooberFlyAnimationScript.setClaimId(int.MinValue);
                    if (dooberFlyAnimationScript != null)
                    {
                        dooberFlyAnimationScript.SetNumberOfParticles(numOfParticles);
                        // Removes the script's initial wait so the return animation starts
                        // immediately.
                        dooberFlyAnimationScript.TimeWaitOnStart = 0.0f;
                    }
                }
                AddObjectToClearList(doobersReturn);
            }
        }

        /// <summary>
        /// Null objects are ignored, so ClearEffects never has to handle them.
        /// </summary>
        protected void AddObjectToClearList(GameObject objectToAdd)
        {
            if (objectToAdd != null)
            {
                objectClearList.Add(objectToAdd);
            }
        }
        #endregion PROTECTED METHODS
    }
}
