using System.Collections;
using System.Collections.Generic;
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
    /// <summary>
    /// GE2AnimateEvent
    ///
    /// Specifies as set of values and conditions that will recieve an arbitraty event,
    /// conditionally change things in the MODEL, and then trigger an animaton to play by enabling GameObjects
    /// </summary>
    [ExecuteInEditMode]
    public class GE2AnimateEvent : MonoBehaviour
    {
        #region public properties

        /// <summary>
        /// Guards Init so handlers are registered only once per instance. clearInit resets
        /// it.
        /// </summary>
        private bool hasInit = false;

        public bool RequireActive = true;

        public bool foldout = false;

        /// <summary>
        /// The preset events that the script will listen for before firing. Corresponds to the list in the GameEvent class.
        /// </summary>
        public GameEngine2.GameEvents.ArtEvent currentEvent;

        /// <summary>
        /// The event the script will listen for if the event setting is set to Custom
        /// </summary>
        public string customEventName;


        /// <summary>
        /// (Boolean) Determines whether or not the script should change the Writable Model or require a condtion/save to take place
        /// </summary>
        public bool usingDevUtils = false;

        /// <summary>
        /// A soundeffect clip to play when the event triggers.
        /// </summary>
        public AudioClip soundEffect;

        /// <summary>
        /// The delay after the event is triggered to play the sound effect
        /// </summary>
        public float soundDelay;

        /// <summary>
        /// This is the GameObject array of child objects to change when
        /// the event is triggered.
        /// </summary>
        [SerializeField]
        public List<GameObjectInstance> GameObjects = new List<GameObjectInstance>();


        /// <summary>
        /// Will dispatch an event to trigger any other scripts with a matching event name
        /// </summary>
        public string EventName = string.Empty;

        /// <summary>
        /// The name of the variable to check the value of in the
        /// Writable Model before firing the event listed above.
        /// </summary>
        public string WritableModelConditon = string.Empty;


        /// <summary>
        /// The way to check the value if you are looking for an exact value
        /// such as equal to #, greater than #, or less than #
        /// Otherwise specify the start and the default
        /// to use a <= and <= operator.
        /// </summary>
        public writableModelLogic writableModelConditionType;

        /// <summary>
        /// The default value to check the variable for.
        /// </summary>
        public int writableModelConditionInt;

        /// <summary>
        /// The ending value to check the Writable Model variable for.
        /// Only used when checking in a alues range.
        /// </summary>
        public int writableModelConditionInt2;


        /// <summary>
        /// The name of the variable you are setting when the buttons are pressed.
        /// </summary>
        public string WritableModelSave = string.Empty;

        /// <summary>
        /// Choose from none, save, add to , or clear a variable in the WriteableModel
        /// </summary>
        public writableModelOperations writableModelSaveType;

        /// <summary>
        /// The default value to set the variable.
        /// </summary>
        public int writableModelSaveInt;

        /// <summary>
        /// The event that a BaseButton will listen for before firing.
        /// </summary>
        public BaseButton buttonEvent;

        public WinLevels winEventLevel;

        /// <summary>
        /// Determine whether or not this script should control only
        /// the initialized reel, the reel currently spinning, or all reels.
        /// </summary>
        public ReelOptions OptionReels;

        /// <summary>
        /// int to hold the current reel being spun when
        /// current or all settings are selected.
        /// </summary>
        public int currentReel;

        #endregion public properties

        #region private properties


        private ASlotSymbolStrategy symbol = null;


        #endregion private properties

        #region public methods


        public void Awake()
        {
        }

        public void OnDestroy()
        {
            GE2GameManager gameManagerInstance = GE2GameManager.GetInstance();

            if (gameManagerInstance != null)
            {
                gameManagerInstance.Events.UnRegisterAll(this);
            }

            if (buttonEvent != null)
            {
                buttonEvent.ButtonPressedEvent -= HandleButtonEvent;
            }
        }

        public void clearInit()
        {
            GE2GameManager gameManagerInstance = GE2GameManager.GetInstance();

             if (gameManagerInstance != null)
            {
                gameManagerInstance.Events.UnRegisterAll(this);
            }

            if (buttonEvent != null)
            {
                buttonEvent.ButtonPressedEvent -= HandleButtonEvent;
            }

            hasInit = false;
        }
        #endregion public methods

        #region private methods

        public void Init()
        {

            // Each range check is exclusive of both ends, so the marker values themselves fall
            // through to the generic handler.
            if (!hasInit)
            {
                hasInit = true;

                if (currentEvent == GameEngine2.GameEvents.ArtEvent.CUSTOM)
                {
                    GE2GameManager.GetInstance().Events.RegisterEvent(customEventName, HandleEvent);
                }
                else if (currentEvent > GameEngine2.GameEvents.ArtEvent.REELS_EVENTS_STARTING_MARKER
                    && currentEvent < GameEngine2.GameEvents.ArtEvent.REELS_EVENTS_ENDING_MARKER)
                {
                    if (currentEvent == GameEngine2.GameEvents.ArtEvent.REEL_CUSTOM)
                    {
                        GE2GameManager.GetInstance().Events.RegisterEvent(customEventName, HandleReelEvent);
                    }
                    else
                    {
                        GE2GameManager.GetInstance().Events.RegisterEvent(currentEvent, HandleReelEvent);
                    }
                    
                }
                else if ((int)currentEvent > (int)GameEngine2.GameEvents.ArtEvent.SYMBOL_EVENTS_STARTING_MARKER
                    && (int)currentEvent < (int)GameEngine2.GameEvents.ArtEvent.SYMBOL_EVENTS_ENDING_MARKER)
                {
                    if (currentEvent == GameEngine2.GameEvents.ArtEvent.SYMBOL_CUSTOM)
                    {
                        GE2GameManager.GetInstance().Events.RegisterEvent(customEventName, HandleSymbolEvent);
                    }
                    else
                    {
                        GE2GameManager.GetInstance().Events.RegisterEvent(currentEvent, HandleSymbolEvent);
                    }
                    
                }
                else if ((int)currentEvent > (int)GameEngine2.GameEvents.ArtEvent.WINCELEBRATION_EVENTS_STARTING_MARKER && (int)currentEvent < (int)GameEngine2.GameEvents.ArtEvent.WINCELEBRATION_EVENTS_ENDING_MARKER)
                {
                    GE2GameManager.GetInstance().Events.RegisterEvent(currentEvent, HandleWinCelebrationEvent);
                }
                // Dev Util button
                else if (currentEvent == GameEngine2.GameEvents.ArtEvent.BUTTON_PRESSED)
                {
                    // The button is subscribed directly, not through the manager, so UnRegisterAll
                    // does not remove this handler.
                    buttonEvent.ButtonPressedEvent += HandleButtonEvent;
                }
                else
                {
                    GE2GameManager.GetInstance().Events.RegisterEvent(currentEvent, HandleEvent);
                }
            }
        }

        #region handle events

        public void SetSpinData(ASlotSymbolStrategy sym)
        {
            this.symbol = sym;
        }

        /// <summary>
        /// Handle a on REEL event and test the reel it was call from or a reel in this list.
        /// </summary>
        /// <param name="data"> index of the reel called from </param>
        public void HandleReelEvent(System.Object data)
        {
                if (OptionReels == ReelOptions.ALL)
                {
                    HandleEvent(data);
                }
                else
                {
                    // For SINGLE and CURRENT, the event data must be a boxed int reel index, or
                    // the cast throws.
                    int incomingReel = (int)data;

                // A symbol assigned by SetSpinData overrides the configured currentReel.
                if (symbol != null)
                {
                    currentReel = symbol.ReelIndex;
                }

                if (incomingReel == currentReel)
                    {
                        HandleEvent(data);
                    }
                }
               
        }

        /// <summary>
        /// Handle a symbol event and test the passed in symbol or passed in x and y pos.
        /// </summary>
        /// <param name="data"> List (int xPos, int yPos) or ASlotSymbolStrategy object</param>
        public void HandleSymbolEvent(System.Object data)
        {
            if (data is List<int>)
            {
                List<int> gridLocation = (List<int>)data;
                // The list is read as {reel, row}.
                if (symbol != null && symbol.ReelIndex == gridLocation[0] && symbol.RowIndex == gridLocation[1])
                {
                    HandleEvent(data);
                }
                
            }
            else if (data is ASlotSymbolStrategy)
            {
                // Compares by reference: only the exact symbol instance fires.
                if ((object)symbol == data)
                {
                    HandleEvent(data);
                }    
            }
        }

        public void HandleWinCelebrationEvent(System.Object data)
        {
            // Fires only for the configured win level. The data must be a string, or
            // the cast throws.
            string levelEvent = (string)data;
            
            if (levelEvent == winEventLevel.ToString())
            {
                HandleEvent(data);
            }
        }

        public void HandleButtonEvent(BaseButton button)
        {
            HandleEvent(null);
        }

        /// <summary>
        /// Handle the event:
        /// Check the Writable Model for the variable.
        /// Check the Writable Model value.
        /// Set the Writablemodel variable.
        /// Loop through the GameObjects and play their animations.
        /// </summary>
        public void HandleEvent(System.Object data)
        {
            // With RequireActive off, the handler also runs while the object is inactive.
            if (!RequireActive || gameObject.activeInHierarchy)
            {
                // An inactive object cannot start coroutines, so its waits run on the game manager.
                MonoBehaviour coroutineHost = gameObject.activeInHierarchy ? (MonoBehaviour)this : GE2GameManager.GetInstance();
                if (usingDevUtils)
                {
                    // An empty condition name skips the check. Unset model values read as 0.
                    if (WritableModelConditon != string.Empty)
                    {
                        bool proper = true;

                        switch (writableModelConditionType)
                        {
                            case writableModelLogic.EQUAL:
                                if (GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>(WritableModelConditon, 0) != writableModelConditionInt)
                                    proper = false;
                                break;
                            case writableModelLogic.GREATER:
                                if (GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>(WritableModelConditon, 0) <= writableModelConditionInt)
                                    proper = false;
                                break;
                            case writableModelLogic.LESS:
                                if (GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>(WritableModelConditon, 0) >= writableModelConditionInt)
                                    proper = false;
                                break;
                            case writableModelLogic.BETWEEN:
                                int tempInt = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>(WritableModelConditon, 0);
                                // BETWEEN includes both ends. For example, 2..4 accepts 2, 3 and
                                // 4.
                                proper = (tempInt >= writableModelConditionInt && tempInt <= writableModelConditionInt2);
                                break;
                        }

                        // A failed condition stops everything, including the object changes below.
                        if (!proper) return;
                    }

                    if (WritableModelSave != string.Empty)
                    {
                        switch (writableModelSaveType)
                        {
                            case writableModelOperations.ADD:
                                GE2GameManager.GetInstance().GameModel.writableModel.ModifyInt(WritableModelSave, writableModelSaveInt);
                                break;
                            case writableModelOperations.SET:
                                GE2GameManager.GetInstance().GameModel.writableModel.SetElement(WritableModelSave, writableModelSaveInt);
                                break;
                            case writableModelOperations.CLEAR:
                                GE2GameManager.GetInstance().GameModel.writableModel.UnsetElement(WritableModelSave);
                                break;
                        }
                    }
                    
                    if (soundEffect != null)
                    {
                        if (soundDelay <= 0f)
                        {
                            SoundManager.GetInstance().PlaySoundEffect(soundEffect, 1f, false, 0f);
                        }
                        else
                        {
                            // The clip is checked again when the delay ends, since it may have
                            // been cleared in the meantime.
                            coroutineHost.StartCoroutine(WaitForDuration(soundDelay, () =>
                            {
                                if (soundEffect != null)
                                {
                                    SoundManager.GetInstance().PlaySoundEffect(soundEffect, 1f, false,0f);
                                }
                            }));
                        }
                    }
                    
                    // EventName starts empty, not null, so it is still dispatched when nothing is
                    // set.
                    if (EventName != null)
                    {
                        GE2GameManager.GetInstance().Events.DispatchEvent(EventName, null);
                    }
                }

                // Object, animator and particle changes run whether or not usingDevUtils is set.
                foreach(GameObjectInstance go in GameObjects)
                {
                    if (go.go != null)
                    {
                        switch (go.goOptions)
                        {
                            case GameObjectOptions.ON:
                                go.go.SetActive(true);
                                break;
                            case GameObjectOptions.OFF:
                                go.go.SetActive(false);
                                break;
                            case GameObjectOptions.DURATION:
                                go.go.SetActive(true);
                                // DURATION turns the object on and then off after goDuration
                                // seconds. The null check covers objects destroyed during the
                                // wait.
                                coroutineHost.StartCoroutine(WaitForDuration(go.goDuration, () =>
                                {
                                    if (go.go != null)
                                    {
                                        go.go.SetActive(false);
                                    }
                                }));
                                break;
                        }
                    }
                    
                    if (go.spriteAnimator != null)
                    {
                        switch (go.animOptions)
                        {
                            case AnimateOptions.ANIMATE:
                                go.spriteAnimator.Play(go.animationStateName);
                                break;
                            case AnimateOptions.CROSS_FADE:
                                go.spriteAnimator.CrossFade(go.animationStateName, go.crossFadeTime);
                                break;
                        }
                    }

                    if (go.particle != null)
                    {
                        if (go.hasStartingColor)
                        {
                            go.particle.startColor = go.startingColor;
                        }

                        if (go.hasEmissionRate)
                        {
                            var emission = go.particle.emission;
                            var rate = emission.rate;
                            // Gives a constant emission rate equal to EmissionRate.
                            rate.mode = ParticleSystemCurveMode.Constant;
                            rate.constantMax = go.EmissionRate;
                            rate.constantMax = go.EmissionRate;
                            emission.rate = rate;
                        }
                    }

                }

            }
        }

        private IEnumerator WaitForDuration(float Duration, System.Action callback)
        {
            yield return new WaitForSeconds(Duration);

            if (callback != null)
            {
                callback();
            }
        }

        #endregion handle events

        #endregion private methods

        #region enums

        public enum ReelOptions
        {
	        /// <summary>
	        /// Listen only for the event that initialized this script. Set the Reel index first.
	        /// </summary>
	        SINGLE,
	        /// <summary>
	        /// Listen for any event and apply it to the reel currently spinning.
	        /// </summary>
	        CURRENT,
	        /// <summary>
	        /// Listen for any event and apply it to any reel.
	        /// </summary>
	        ALL
        }

        public enum WinLevels
        {
            SMALL,
            MEDIUM,
            HUGE,
            EPIC
        }

        public enum GameObjectOptions
        {
            ON,
            OFF,
            DURATION
        }

        public enum AnimateOptions
        {
            ANIMATE,
            CROSS_FADE
        }

        public enum writableModelLogic
        {
            GREATER,
            LESS,
            BETWEEN,
            EQUAL
        }

        public enum writableModelOperations
        {
            ADD,
            SET,
            CLEAR
        }

        [System.Serializable]
        public class GameObjectInstance
        {
            public GameObject go;
            public GameObjectOptions goOptions;
            public float goDuration;

            public GameObject swapGo;

            public Animator spriteAnimator;
            public AnimateOptions animOptions;
            public string animationStateName;
            public float crossFadeTime;

            public ParticleSystem particle;
            public bool hasStartingColor;
            public Color startingColor;
            public bool hasEmissionRate;

            /// <summary>
            /// -1 is the default until set.
            /// </summary>
            public int EmissionRate = -1;

            public bool foldout = true;
            public bool foldoutAnim = true;
            public bool foldoutPart = true;
        }

        #endregion enums
    }
}
