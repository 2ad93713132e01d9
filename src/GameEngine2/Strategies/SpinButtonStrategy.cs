using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
    /// <summary>
    /// The SpinButtonStrategy instance is used to configure a way to control a series
    /// of SpinButtonStates and shuffle between them.
    /// </summary>
    public class SpinButtonStrategy : ASpinButtonStrategy
    {
        /// <summary>
        /// The GameObject must already hold children named "typeText", "spinText" and "amount";
        /// Init looks them up and dereferences them without null checks.
        /// </summary>
        protected GameObject spinButtonObject;
        protected List<ASpinButtonState> spinButtonStates;
        protected string currentSpinButtonStateName;
        protected ASpinButtonState currentSpinButtonState;
        protected GameObject idleObject;
        protected Vector3 origAmountPosition;
        protected SpinButton spinButtonComponent;
        protected string savedSpinButtonStateName = string.Empty;
        /// <summary>
        /// Keyed by each state's StateName. Init adds to it with Add, so two states sharing a name
        /// throw, and calling Init a second time throws too.
        /// </summary>
        protected Dictionary<string, ASpinButtonState> spinButtonStatesDictionary = new Dictionary<string, ASpinButtonState>();
        protected string idleObjectName = string.Empty;
        /// <summary>
        /// In seconds. AddIdleEffect waits this long before it builds the idle effect, and only
        /// when no preset idle child was found.
        /// </summary>
        protected float idleInstantiationDelay = 4f;
        /// <summary>
        /// Applied as a local position under the spin button, both to a preset idle child and to an
        /// idle effect built at run time.
        /// </summary>
        protected Vector3 idleObjectLocalPosition = new Vector3(-10f, 4f, -15f);
        protected string idleBundleName = "main";
        protected string idlePathName = string.Empty;
        protected string effectPathName = string.Empty;
        protected string persistentEffectPathName = string.Empty;
        protected string secondaryPersistentEffectPathName = string.Empty;
        protected Vector3 spinEffectObjectLocalPosition = new Vector3(0f, 0f, -15f);
        protected string spinEffectBundleName = "main";
        protected string spinEffectPathName = string.Empty;
        /// <summary>
        /// Empty until the first SetSpinButtonState call. Because of that, the first state gets
        /// Execute but never Enter.
        /// </summary>
        protected string previousSpinButtonStateName = string.Empty;
        protected BaseButton.ButtonHandlerDelegate buttonPressedHandler;

        #region Class Methods

        public SpinButtonStrategy() { }

        /// <summary>
        /// Sets up the instance of the SpinButtonStrategy with the idle effect.
        /// </summary>
        public override void Init()
        {
            // First we need to set each strategy as a child so they can track components
            foreach (ASpinButtonState state in SpinButtonStates)
            {
                // States must be registered and initialised before the button component exists.
                // State Init therefore must not touch SpinButtonComponent.
                string stateName = state.StateName;
                SpinButtonStatesDictionary.Add(stateName, state);
                state.Init(this);
            }

            // Set up the idle effect.
            if (IdlePathName != string.Empty)
            {
                // If we have the idle object in the scene already set it up or else instantiate it.
                Transform idleTransform = null;
                // With an empty IdleObjectName no child is searched for, so the effect is always
                // built after the delay.
                if (IdleObjectName != string.Empty)
                {
                    idleTransform = SpinButtonObject.transform.Find(IdleObjectName);
                }
                if (idleTransform != null)
                {
                    idleTransform.localPosition = IdleObjectLocalPosition;
                    IdleObject = idleTransform.gameObject;
                }
                else
                {
                    // Delay the instantiation of the idle effect.
                    StartCoroutine(AddIdleEffect());
                }
            }

            // These three text meshes are wired into the SpinButton component added below.
            // Renaming them in the prefab breaks Init with a null dereference.
            GameObject typeTextObject = SpinButtonObject.transform.Find("typeText").gameObject;
            GameObject spinTextObject = SpinButtonObject.transform.Find("spinText").gameObject;
            GameObject amountTextObject = SpinButtonObject.transform.Find("amount").gameObject;
            SpinButtonComponent = SpinButtonObject.AddComponent<SpinButton>();
            SpinButtonComponent.typeText = typeTextObject.GetComponent<tk2dTextMesh>();
            SpinButtonComponent.spinText = spinTextObject.GetComponent<tk2dTextMesh>();
            SpinButtonComponent.amountText = amountTextObject.GetComponent<tk2dTextMesh>();
            // The lambda is stored so OnDestroy can detach this exact delegate instance. A fresh
            // lambda would not match and would stay subscribed.
            buttonPressedHandler = btn => { SpinButtonPressed(); };
            SpinButtonComponent.ButtonPressedEvent += buttonPressedHandler;
            // Captured once here. RestoreTextPosition puts the amount text back at this spot on
            // every state change, undoing offsets a state may have applied.
            origAmountPosition = amountTextObject.transform.localPosition;
            // Both events are removed in OnDestroy through UnRegisterAll(this).
            GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.CHANGE_WAGER_COMPLETE, Handle_CHANGE_WAGER_COMPLETE);
            GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.DO_SPIN, Handle_DO_SPIN);
            // Enable our spin button.
            this.Enable();
        }
 
        /// <summary>
        /// Called when the object is destroyed.
        /// </summary>
        public void OnDestroy()
        {
            SpinButtonComponent.ButtonPressedEvent -= buttonPressedHandler;
            // While the application quits, the manager may already be torn down, so unregistering
            // is skipped.
            if (!GE2GameManager.isApplicationQuitting)
            {
            GE2GameManager.GetInstance().Events.UnRegisterAll(this);
            }            
        }

        /// <summary>
        /// Monitors event CoreEvents.CHANGE_WAGER_COMPLETE.
        /// Called when change bet complete event triggered.
        /// </summary>
        /// <param name="eventData">Data created for fired event, contains bet, which is then parsed.</param>
        protected void Handle_CHANGE_WAGER_COMPLETE(object eventData)
        {
            // First let's see if we have a wager amount
            int wagerAmount = -1;

            // Compares the exact type, so only a boxed int counts. A long or any other numeric
            // type leaves the wager at -1 and nothing is updated. A null eventData throws here.
            if (eventData.GetType() == typeof(int))
            {
                wagerAmount = (int) eventData;
            }

            // Now if we have the wager amount, set our text mesh.
            if (wagerAmount >= 0)
            {
                // The wager value itself is ignored. The current state reads the amount on its
                // own; the value only decides whether to refresh at all.
                SetAmount();
            }
        }

        /// <summary>
        /// Monitors event CoreEvents.DO_SPIN.
        /// Called when do spin event is called, i.e. initiates spin.
        /// </summary>
        /// <param name="eventData">Holds data for event, which in this case is not used in our callback.</param>
        protected void Handle_DO_SPIN(object eventData)
        {
            // A DO_SPIN event takes the same path as a physical press, click sound included.
            SpinButtonPressed();
        }
        

        /// <summary>
        /// Handler for the tk2d button event for when the spin button is pressed.
        /// </summary>
        public override void SpinButtonPressed()
        {
            // The click sound plays before the state handles the press, even if that state then
            // ignores it.
            SoundEventData soundEventData = new SoundEventData();
            soundEventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
            soundEventData.SoundName = ClickSoundName;
            GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundEventData);

            CurrentSpinButtonState.HandleButtonPress();
        }

        /// <summary>
        /// Gets the spin button object that we can add component to and change states on.
        /// </summary>
        /// <value>The spin button object.</value>
        public override GameObject SpinButtonObject { 
            get { return this.spinButtonObject; } 
            set
            {
                this.spinButtonObject = value;
            }
        }

        /// <summary>
        /// Gets the spin button states that this strategy will hold.
        /// </summary>
        /// <value>The spin button states.</value>
        public override List<ASpinButtonState> SpinButtonStates
        {
            get { return this.spinButtonStates; }
            set
            {
                this.spinButtonStates = value;
            }
        }

        /// <summary>
        /// Gets the spin button states dictionary which will hold state references
        /// useful for referencing outside of the scope of this class.
        /// </summary>
        /// <value>The spin button states dictionary.</value>
        public override Dictionary<string, ASpinButtonState> SpinButtonStatesDictionary
        {
            get { return this.spinButtonStatesDictionary; }
            set
            {
                this.spinButtonStatesDictionary = value;
            }
        }

        /// <summary>
        /// Gets the current spin button state that we're executing.
        /// </summary>
        /// <value>The current spin button state.</value>
        public override ASpinButtonState CurrentSpinButtonState
        {
            get { return this.currentSpinButtonState; }
            set
            {
                this.currentSpinButtonState = value;
            }
        }

        /// <summary>
        /// Gets the name of the idle object to move around.
        /// </summary>
        /// <value>The name of the idle object.</value>
        public override string IdleObjectName
        {
            get { return this.idleObjectName; }
            set
            {
                this.idleObjectName = value;
            }
        }

        /// <summary>
        /// Gets the idle object for the idle state to instantiate
        /// if not existing already preset.
        /// </summary>
        /// <value>The idle object.</value>
        public override GameObject IdleObject
        {
            get { return this.idleObject; }
            set
            {
                this.idleObject = value;
            }
        }

        /// <summary>
        /// Gets how long to wait to start the instantiation.
        /// </summary>
        /// <value>The idle instantiation delay.</value>
        public override float IdleInstantiationDelay
        {
            get { return this.idleInstantiationDelay; }
            set
            {
                this.idleInstantiationDelay = value;
            }
        }

        /// <summary>
        /// Gets the local position of the idle object.
        /// </summary>
        /// <value>The idle object local position.</value>
        public override Vector3 IdleObjectLocalPosition
        {
            get { return this.idleObjectLocalPosition; }
            set
            {
                this.idleObjectLocalPosition = value;
            }
        }

        /// <summary>
        /// Gets the name of the idle bundle.
        /// </summary>
        /// <value>The name of the idle bundle.</value>
        public override string IdleBundleName
        {
            get { return this.idleBundleName; }
            set
            {
                this.idleBundleName = value;
            }
        }

        /// <summary>
        /// Gets the name of the idle path.
        /// </summary>
        /// <value>The name of the idle path.</value>
        public override string IdlePathName
        {
            get { return this.idlePathName; }
            set
            {
                this.idlePathName = value;
            }
        }

        /// <summary>
        /// Gets the name of the effect path.
        /// </summary>
        /// <value>The name of the effect path.</value>
        public override string EffectPathName
        {
            get { return this.effectPathName; }
            set
            {
                this.effectPathName = value;
            }
        }

        /// <summary>
        /// Gets the name of the persistent effect path.
        /// </summary>
        /// <value>The name of the persistent effect path.</value>
        public override string PersistentEffectPathName
        {
            get { return this.persistentEffectPathName; }
            set
            {
                this.persistentEffectPathName = value;
            }
        }

        /// <summary>
        /// Gets the name of the secondary persistent effect path.
        /// </summary>
        /// <value>The name of the secondary persistent effect path.</value>
        public override string SecondaryPersistentEffectPathName
        {
            get { return this.secondaryPersistentEffectPathName; }
            set
            {
                this.secondaryPersistentEffectPathName = value;
            }
        }

        public Vector3 SpinEffectObjectLocalPosition
        {
            get { return this.spinEffectObjectLocalPosition; }
            set
            {
                this.spinEffectObjectLocalPosition = value;
            }
        }

        public string SpinEffectBundleName
        {
            get { return this.spinEffectBundleName; }
            set
            {
                this.spinEffectBundleName = value;
            }
        }

        public string SpinEffectPathName
        {
            get { return this.spinEffectPathName; }
            set
            {
                this.spinEffectPathName = value;
            }
        }

        protected string clickSoundName { get; set; }
        public override string ClickSoundName
        {
            get { return this.clickSoundName; }
            set
            {
                this.clickSoundName = value;
            }
        }

        /// <summary>
        /// Gets our spin button component that we could potentially need for setting states etc.
        /// </summary>
        /// <value>The spin button component.</value>
        public override SpinButton SpinButtonComponent
        {
            get { return this.spinButtonComponent; }
            set
            {
                this.spinButtonComponent = value;
            }
        }

        /// <summary>
        /// Adds the idle effect.
        /// </summary>
        /// <returns>The idle effect.</returns>
        public override IEnumerator AddIdleEffect()
        {
            // Add the idle effect.
            yield return new WaitForSeconds(IdleInstantiationDelay);


            // The returned object is parented to the spin button at IdleObjectLocalPosition. If
            // the build returns null, IdleObject stays unset.
            yield return GameObjectUtilities.BuildGameObject(IdleBundleName, IdlePathName,
                (returnValue) =>
                {
                    if (returnValue != null)
                    {
                        IdleObject = returnValue;
                        IdleObject.name = IdleObjectName;
                    }
                }, SpinButtonObject, IdleObjectLocalPosition);

            
        }

        /// <summary>
        /// Sets the current spin button state.
        /// </summary>
        /// <param name="stateName">State name.</param>
        public override void SetSpinButtonState(string[] stateName)
        {
            // Runs on every call, even when the state does not change, so the amount text always
            // starts from its original position before Execute.
            RestoreTextPosition();

            // Only the first element is used. An empty array throws, and an unknown name throws
            // KeyNotFoundException from the dictionary.
            currentSpinButtonStateName = stateName[0];
            CurrentSpinButtonState = SpinButtonStatesDictionary[currentSpinButtonStateName];

            // Exit and Enter run only on a real change. Setting the same state again only re-runs
            // Execute. Example: Idle then Spin calls Idle.Exit, Spin.Enter, Spin.Execute; Spin
            // again calls only Spin.Execute.
            if (previousSpinButtonStateName != string.Empty && currentSpinButtonStateName != previousSpinButtonStateName)
            {
                // Do our exit on the last state.
                ASpinButtonState lastState = SpinButtonStatesDictionary[previousSpinButtonStateName];
                lastState.Exit();

                // Since we are changing the state Do our enter call to our new state.
                currentSpinButtonState.Enter();
            }

            CurrentSpinButtonState.Execute();

            previousSpinButtonStateName = currentSpinButtonStateName;
        }


        protected void RestoreTextPosition()
        {
            SpinButtonComponent.amountText.transform.localPosition = origAmountPosition;
        }


        public override void SaveSpinButtonState()
        {
            // Stores the name, not the state object, so restoring goes through the full
            // SetSpinButtonState transition.
            savedSpinButtonStateName = this.currentSpinButtonStateName;
        }

        public override void RestoreSpinButtonState()
        {
            // If nothing has been saved, nothing is restored.
            if (savedSpinButtonStateName != string.Empty)
            {
                SetSpinButtonState(new string[] {  savedSpinButtonStateName  });
            }
        }


        public override void SetAmount()
        {
            CurrentSpinButtonState.SetAmount();
        }

        public override void DecrementAmount()
        {
            CurrentSpinButtonState.DecrementAmount();
        }


        /// <summary>
        /// Enables the spin button.
        /// </summary>
        public override void Enable()
        {
            SpinButtonComponent.SetButtonEnabled(true);
        }

        /// <summary>
        /// Disables the spin button.
        /// </summary>
        public override void Disable()
        {
            SpinButtonComponent.SetButtonEnabled(false);
        }
        

        /// <summary>
        /// Spins the state method meant to be overriden for children to define a spin
        /// for their own state.
        /// </summary>
        public override void Spin()
        {
            CurrentSpinButtonState.Spin();
        }

        public void FTUEShroud()
        {
            // A missing key reads as 0, so the shroud shows once per device. The flag is set as
            // soon as the coroutine starts, not when it ends.
            if (PlayerPrefs.GetInt("FTUESpinButton") == 0)
            {
                StartCoroutine(SlotsTutorialManager.GetInstance().coShroudSpinButton(spinButtonObject));
                PlayerPrefs.SetInt("FTUESpinButton", 1);
            }
        }

        /// <summary>
        /// Builds the spin effect on the spin button.
        /// </summary>
        public IEnumerator PlaySpinEffect()
        {
            // The built object is thrown away. Every call adds another effect under the button,
            // and nothing here removes them.
            yield return GameObjectUtilities.BuildGameObject(SpinEffectBundleName, SpinEffectPathName,
                (returnValue) => { }, SpinButtonObject, SpinEffectObjectLocalPosition);
        }

        #endregion




    }
}
