using System.Collections.Generic;

namespace GameEngine2
{
    /// <summary>
    /// Event bus keyed by string. CoreEvents use their enum name and ArtEvents a "ArtEvent_"
    /// prefix, so a raw string equal to a CoreEvents name reaches the same listeners.
    /// </summary>
    public class GameEvents
    {
        public delegate void EventDelegate(object data);

        // Enums for the view so ProgressiveDisplays and Station controllers can reference the events as well.
        public enum ArtEvent
        {
            TEST = 0,
            CUSTOM = 1,
            /// <summary>
            /// The *_STARTING_MARKER and *_ENDING_MARKER values bracket each group. New entries
            /// inside a group must stay between its markers.
            /// </summary>
            REELS_EVENTS_STARTING_MARKER = 100,
            REEL_STARTED = 101,
            REEL_STOPPING = 102,
            REEL_STOPPED = 103,
            REEL_ANTICIPATING = 104,
            REEL_CUSTOM = 105,
            REELS_EVENTS_ENDING_MARKER = 106,
            SYMBOL_EVENTS_STARTING_MARKER = 200,
            PRE_SYMBOL_LANDED = 201,
            SYMBOL_LANDED = 202,
            SYMBOL_PAYLINE_ACTIVE = 203,
            SYMBOL_PAYLINE_INACTIVE = 204,
            SYMBOL_CUSTOM = 205,
            SYMBOL_REMAPPED = 206,
            SYMBOL_DISPLAYED = 207,
            ApplyReelPulse = 208,
            SYMBOL_EVENTS_ENDING_MARKER = 209,
            BEGIN_SPIN = 300,
            MID_SPIN = 301,
            END_SPIN = 302,
            WINCELEBRATION_EVENTS_STARTING_MARKER = 400,
            START_WIN_CELEBRATION = 401,
            MID_WIN_CELEBRATION = 402,
            END_WIN_CELEBRATION = 403,
            WINCELEBRATION_EVENTS_ENDING_MARKER = 404,
            FREESPIN_TRIGGER = 500,
            FREESPIN_ENTER = 501,
            FREESPIN_LEAVE = 502,
            AUTOSPIN_ENTER = 600,
            AUTOSPIN_LEAVE = 601,
            BUTTON_PRESSED = 700,
        }

        // enums for controller communication
        public enum CoreEvents
        {
			VIEW_READY,									// The View alerts the GE2GameManager that it's loaded all of its assets.
			MODEL_READY,								// The Model alerts the GE2GameManager the init is complete and then the transition is good to go.

			//Unified pipelines

			INIT_COMPLETE,                          //Start states uses this to start getting meta data

			GET_METADATA,							// For getting meta data from the server
			PARSE_STRATEGY_DATA,					// Taking in pieces of raw data and parsing them into data for the model.
			PARSED_STRATEGY_DATA,					// Signifying the model has parsed the data.

			LOAD_VIEW_ASSETS,						// For loading the view assets.
			LOAD_VIEW_ASSETS_READY,					// Signifying they're loaded.
			UNLOAD_VIEW_ASSETS,						// For unloading view assets if they're preserved.
			UNLOAD_VIEW_ASSETS_COMPLETE,		    // Acknowledgement that the assets are unloaded if they're preserved.

			LOAD_TRANSITION_ASSETS,                 // Load assets for a transition state
			LOAD_TRANSITION_ASSETS_READY,           // Signifying they're loaded for a transition state.
            UNLOAD_TRANSITION_ASSETS,               // Unload assets for a transition state
            UNLOAD_TRANSITION_ASSETS_COMPLETE,      // Acknowledgement that the assets are unloaded for a transition state.
            
            PARSE_TRANSITION_STRATEGY_DATA,         // Transition state - parse model data
			PARSED_TRANSITION_STRATEGY_DATA,	    // Transition state - acknowledgement that the model data is parsed.
			
            //===========================
            // Events received from the server
			SPIN_RESULT_RECEIVED,
			FREE_SPIN_PACKAGE_RECEIVED,
			SYMBOL_REMAPS_RECEIVED,  

            //===========================
            //Internal Stuff
            
            ON_DESTROY,                             //Clean yourself up!

            //===========================
            //State Machine Stuff
            CHANGE_STATE,                           // Main change state event
            CHANGE_STAGE,                           // Internal change event

            //===========================
            //Meta Data cancel out events
			            
			CHANGE_TRANSITION_STATE,                // Dispatched when the internal state machine wants to change transition states
			TRANSITION_STATE_INIT_COMPLETE,         // Dispatched when a pipeline is complete finish running
			TRANSITION_STATE_ENTER_COMPLETE,        // Dispatched when a transition state has entered.
			TRANSITION_STATE_LEAVE_COMPLETE,        // Dispatched when a transition state has left.
            //===========================
            //Game Controls and more Meta Data cancelling out events

            CHANGE_WAGER,                           // Chainging the wager per line.  
			CHANGE_WAGER_ATOMIC,					// Same as change wager, but only fires CHANGE_WAGER_COMPLETE if the wager values actually changed.
			CHANGE_WAGER_COMPLETE,					// dispatched when the wager is actually changed.  Contains the new wager.
            DO_SPIN,                                // Dispatched by the spin button on click event.

            SOUND_EVENT,                            // A dispatched event for sounds

            PROGRESSIVE_COLLECT_PRESSED,            //collect button pressed
            PROGRESSIVE_WIN_CELEBRATION_HIDDEN,     //progressic celebration hidden
            
            SHOW_UI_CONTROLS,                       // Show the game control UI
            HIDE_UI_CONTROLS,                       // Hide the game control UI
            LOCK_UI_CONTROLS,                       // Lock the game control UI
            UNLOCK_UI_CONTROLS,                     // Unlock the game control UI
            HIDDEN_UI_CONTROLS,                     // Set hidden game control UI

            ANALYTICS_LOG_EVENT,                    // Dispatched to cause an analytics log event to be sent.

            PROGRESSIVE_WIN_ROLLUP_BEGIN,
            PROGRESSIVE_WIN_ROLLUP_END,
            PROGRESSIVE_HIDE_WIN_CELEBRATION,
            ADD_TO_SIDEBAR_COLLECTION,      //unlocked/increase the count of something stored in the sidebar collection (think collection album for that game)
			LEAVE_GAME,

			CLEAR_MODEL_DATA, // dispatched so reel set controller can clear out cached reel set data

            SEND_CHEAT, // dispatched when we want to send a cheat through the network controller

            NETWORK_REQUEST_FAILED,  // Dispatched when a request fails.

            TUTORIAL_STATE_BETMAX, // Dispatched when the change wagers -> max bet is used.  Important for the Entry Point (tutorial) flow.

            SETUP_FOR_SPIN_AWARD,     // Dispatched with the wager type when the progressive is set up for a spin award.
            SET_CURRENT_WAGER_TYPE,   // Dispatched with the wager type the controls now bet with (the bet slider).
            DISABLE_FIND_USER_WAGER,  // Dispatched when the bet slider is hidden.
            CLOSE_POPUP_MENU,         // Dispatched to close an open popup menu.
            CANCEL_AUTOSPIN,          // Dispatched to cancel auto spin.
            ADJUST_WAGER,             // Dispatched after a new line bet is unlocked.

			/// <summary>
			/// These names also exist in ArtEvent, but keys stay distinct because ArtEvents are
			/// prefixed.
			/// </summary>
			REEL_STOPPING,
			REEL_STOPPED,
		}

        //register an event
        public void RegisterEvent(string EventName, EventDelegate del)
        {
            // Registering the same delegate twice for one event is ignored, so it fires once per
            // dispatch.
            if (!RegisteredEvents.ContainsKey(EventName))
            {
                RegisteredEvents[EventName] = new List<EventDelegate>();

                RegisteredEvents[EventName].Add(del);
            }
            else if (!RegisteredEvents[EventName].Contains(del))
            {
                RegisteredEvents[EventName].Add(del);
            }
        }

        public void RegisterEvent(CoreEvents EventName, EventDelegate del)
        {
            RegisterEvent(EventName.ToString(), del);
        }

        public void RegisterEvent(ArtEvent EventName, EventDelegate del)
        {
            RegisterEvent("ArtEvent_" + EventName.ToString(), del);
        }

        public void UnRegisterEvent(string EventName, EventDelegate del)
        {
            // Throws KeyNotFoundException when the event has no listeners at all, not just when
            // this delegate is absent.
            if (RegisteredEvents[EventName].Contains(del))
            {
                RegisteredEvents[EventName].Remove(del);
                if (RegisteredEvents[EventName].Count == 0)
                {
                    // Empty lists are removed so ContainsKey in DispatchEvent means at least one
                    // listener exists.
                    RegisteredEvents.Remove(EventName);
                }
            }
        }

        public void UnRegisterEvent(CoreEvents EventName, EventDelegate del)
        {
            UnRegisterEvent(EventName.ToString(), del);
        }

        public void UnRegisterEvent(ArtEvent EventName, EventDelegate del)
        {
            UnRegisterEvent("ArtEvent_" + EventName.ToString(), del);
        }

        public void UnRegisterAll(object target)
        {
            // Matches are collected first because removing while iterating the dictionary would
            // invalidate the enumerator.
            List<KeyValuePair<string, EventDelegate>> EventListeners = new List<KeyValuePair<string, EventDelegate>>();

            //find all event listeners of target and add them to array
            foreach (KeyValuePair<string, List<EventDelegate>> kv in RegisteredEvents)
            {
                foreach (EventDelegate ed in kv.Value)
                {
                    // Matches by delegate target instance. Static-method delegates have a null
                    // Target and are only removed by passing null.
                    if (ed.Target == target)
                    {
                        EventListeners.Add(new KeyValuePair<string, EventDelegate>(kv.Key, ed));
                    }
                }
            }

            //remove all event listeners
            foreach (KeyValuePair<string, EventDelegate> kv in EventListeners)
            {
                UnRegisterEvent(kv.Key, kv.Value);
            }
        }

        public void UnRegisterAll()
        {
            RegisteredEvents.Clear();
        }

		public void DispatchEvent(string EventName, object data=null)
        {
            if (RegisteredEvents.ContainsKey(EventName))
            {
                // Copy the listeners so they can register or unregister while being called.
                List<EventDelegate> events = new List<EventDelegate>(RegisteredEvents[EventName]);

                // Call the listeners.
                foreach (EventDelegate del in events)
                {
                    // Listeners run in registration order. An exception stops the remaining
                    // listeners.
                    del(data);
                }
            }
        }

        public void DispatchEvent(CoreEvents EventName, object data=null)
        {
            DispatchEvent(EventName.ToString(), data);
        }

        public void DispatchEvent(ArtEvent EventName, object data=null)
        {
            DispatchEvent("ArtEvent_" + EventName.ToString(), data);
        }

        private Dictionary<string, List<EventDelegate>> RegisteredEvents = new Dictionary<string, List<EventDelegate>>();

    }//Class Game2 Events
}
