using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorveRo.MyVegas.Mobile.Meta.Events
{
    /// <summary>
    /// Primary class for the Event-Action System.
    /// Cannot execute a null-action, event signatures must be consistant.
    /// </summary>
    public class EventController
    {
        /// <summary>
        /// A void handler shape. The signature is always five objects; unused slots arrive as null.
        /// </summary>
        public delegate void EventAction(object obj1, object obj2, object obj3, object obj4, object obj5); // Parameters are driven from the event call.
        /// <summary>
        /// Returning true keeps the handler registered. Returning false makes ExecuteEvent remove
        /// it after this call.
        /// </summary>
        public delegate bool EventDelegate(object obj1, object obj2, object obj3, object obj4, object obj5); // The return value decides whether the event stays registered.

        /// <summary>
        /// Event object for use within the holding classes to save space within the event dictionary's lists
        /// </summary>
        public sealed class EventObject
        {
            int eventID;
            EventDelegate eventCall;

            /// <summary>
            /// Constructor for a default event object
            /// </summary>
            public EventObject()
            {
                // -1 marks an object with no ID assigned. Registered IDs start at 1.
                eventID = -1;
                eventCall = null;
            }
            /// <summary>
            /// Constructor to override the default values given to a new event object
            /// </summary>
            /// <param name="newEventID">A unique event ID used to define the event object's identity</param>
            /// <param name="newEventCall">The function call wrapped within the event object to fire when recieving an event.</param>
            public EventObject(int newEventID, EventDelegate newEventCall)
            {
                eventID = newEventID;
                eventCall = newEventCall;
            }

            ///<summary>
            ///Event ID public getter and setter
            ///</summary>
            public int EventID { get { return eventID; } set { eventID = value; } }

            ///<summary>
            ///Event Call public getter and setter
            ///</summary>
            public EventDelegate EventCall { get { return eventCall; } set { eventCall = value; } }
        }

        // Generic Delegates for Cast Through Wrappers
        public delegate void GenericEventAction<T1, T2, T3, T4, T5>(T1 obj1, T2 obj2, T3 obj3, T4 obj4, T5 obj5);
        /// <summary>
        /// Bool-returning counterpart of GenericEventAction, with one typed argument per slot.
        /// </summary>
        public delegate bool GenericEventDelegate<T1, T2, T3, T4, T5>(T1 obj1, T2 obj2, T3 obj3, T4 obj4, T5 obj5);

        // Dictionary to store an event name as the key and a list of integers to refer to every event object with that name registered to them
        private static Dictionary<string, List<int>> m_RegisteredEvents = new Dictionary<string, List<int>>();
        // Dictionary to store unique event object ID's and a tied event object pertaining to that ID.
        private static Dictionary<int, EventObject> m_RegisteredEventObjects = new Dictionary<int, EventObject>();

        /// <summary>
        /// Format string whose {0} receives the event name.
        /// </summary>
        private const string m_unregisteredEventLog = "Can't execute event with name: {0} as it's not currently registered.";

        /// <summary>
        /// A starting ID for events. This value is incremented prior to creating a new event.
        /// </summary>
        private static int m_startEventID = 0;

        /// <summary>
        /// Returns an event object corresponding to a matching event registration ID.
        /// </summary>
        /// <param name="eventID">The assigned ID for the event.</param>
        /// <returns>Returns an EventObject that corresponds to the event specified by its identity with the associated parameter event ID.</returns>
        public static EventObject GetEventObject(int eventID)
        {
            // A missing ID returns null rather than throwing, so callers must null-check the
            // result.
            if (!m_RegisteredEventObjects.ContainsKey(eventID))
                return null;
            return m_RegisteredEventObjects[eventID];
        }

        /// <summary>
        /// Returns a list integer event ID's that all correspond to events registered to a specific event name.
        /// </summary>
        /// <param name="eventName">The name of the event to search for. These are not necessarily unique as many event objects can be registered to a single event name.</param>
        /// <returns>A list of integers that correspond to all unique Event ID's registered to a specific event name parameter. Returns null if no events are found matching that name.</returns>
        public static List<int> GetRegisteredIDs(string eventName)
        {
            if (!m_RegisteredEvents.ContainsKey(eventName))
                return null;
            // The returned list is the stored one, not a copy. Editing it changes which handlers
            // fire, and the next trigger may empty it and remove the name.
            return m_RegisteredEvents[eventName];
        }

        /// <summary>
        /// Removes all events registered to the given event name from the Event-Action system.
        /// </summary>
        /// <param name="eventName">The name of the event to remove</param>
        public static void RemoveEvent(string eventName)
        {
            if(m_RegisteredEvents.ContainsKey(eventName))
            {
                // Objects are removed by ID first, then the name key. IDs with no object are
                // skipped, since a trigger may already have dropped them.
                List<int> registeredIDs = m_RegisteredEvents[eventName];
                int tempEventID = -1;
                for(int i = 0; i < registeredIDs.Count; i++)
                {
                    tempEventID = registeredIDs[i];
                    if (!m_RegisteredEventObjects.ContainsKey(tempEventID))
                        continue;
                    m_RegisteredEventObjects.Remove(tempEventID);
                    if (tempEventID == m_startEventID)
                        m_startEventID = Mathf.Max(0, m_startEventID -= 1);
                }
                // The key is removed even if none of its IDs still had an object.
                m_RegisteredEvents.Remove(eventName);
            }
        }
        /// <summary>
        /// Removes all events from the Event-Action System
        /// </summary>
        public static void RemoveAllEvents()
        {
            // RemoveEvent deletes keys from m_RegisteredEvents, so the pairs are copied first.
            // Enumerating the live dictionary while removing from it would throw
            // InvalidOperationException.
            foreach (KeyValuePair<string, List<int>> eventPair in new List<KeyValuePair<string, List<int>>>(m_RegisteredEvents))
                RemoveEvent(eventPair.Key);
            // Reset after the loop so IDs restart at 1 on the next registration, whatever
            // RemoveEvent did to the counter.
            m_startEventID = 0;
        }

        // -----------------------------------------------------------
        //  EVENT LISTENERS
        // -----------------------------------------------------------

        /// <summary>
        /// Register an event call with 0 parameters. The event stays registered and fires every time its event-name is called.
        /// </summary>
        /// <param name="eventName">The name of the event to register to.</param>
        /// <param name="eventAction">A System.Action that takes 0 parameters.</param>
        /// <returns>Returns the ID of the event object it registered to its event list.</returns>
        public static int OnEvent(string eventName, Action eventAction)
        {
            // The wrapper checks the action at fire time, not at registration. A null action is
            // still registered, then dropped on its first trigger because the wrapper returns
            // false.
            return RegisterEvent(eventName,
                (object obj1, object obj2, object obj3, object obj4, object obj5) => {
                    if (eventAction == null)
                        return false;
                    // Any values passed by the trigger are ignored here.
                    eventAction();
                    return true;
                });
        }
        /// <summary>
        /// Register a generic event call with 1 parameter. The event stays registered and fires every time its event-name is called.
        /// </summary>
        /// <typeparam name="T">The type of parameter being passed through the event controller.</typeparam>
        /// <param name="eventName">The name of the event to register to</param>
        /// <param name="eventAction">A System.Action that takes 1 generic parameter.</param>
        /// <returns>Returns the ID of the event object it registered to its event list.</returns>
        public static int OnEvent<T>(string eventName, Action<T> eventAction)
        {
            return RegisterEvent(eventName,
                (object obj1, object obj2, object obj3, object obj4, object obj5) => {
                    if (eventAction == null)
                        return false;
                    // Only the first slot is read. Extra trigger values are discarded, and a
                    // missing or mistyped value becomes default(T).
                    eventAction(CastToGeneric<T>(obj1));
                    return true;
                });
        }
        /// <summary>
        /// Register a generic event call with 2 parameters. The event stays registered and fires every time its event-name is called.
        /// </summary>
        /// <typeparam name="T1">The type of the 1st parameter being passed through the event controller</typeparam>
        /// <typeparam name="T2">The type of the 2nd parameter being passed through the event controller</typeparam>
        /// <param name="eventName">The name of the event to register to</param>
        /// <param name="eventAction">A System.Action that takes 2 generic parameters.</param>
        /// <returns>Returns the ID of the event object it registered to its event list.</returns>
        public static int OnEvent<T1, T2>(string eventName, Action<T1, T2> eventAction)
        {
            return RegisterEvent(eventName,
                   (object obj1, object obj2, object obj3, object obj4, object obj5) => {
                       if (eventAction == null)
                           return false;
                       // Slots map by position: obj1 to T1 and obj2 to T2. Triggering with fewer
                       // values leaves the rest as null, which casts to default.
                       eventAction(CastToGeneric<T1>(obj1), CastToGeneric<T2>(obj2));
                       return true;
                   });
        }
        /// <summary>
        /// Register a generic event call with 3 parameters. The event stays registered and fires every time its event-name is called.
        /// </summary>
        /// <typeparam name="T1">The type of the 1st parameter being passed through the event controller</typeparam>
        /// <typeparam name="T2">The type of the 2nd parameter being passed through the event controller</typeparam>
        /// <typeparam name="T3">The type of the 3rd parameter being passed through the event controller</typeparam>
        /// <param name="eventName">The name of the event to register to</param>
        /// <param name="eventAction">A System.Action that takes 3 generic parameters.</param>
        /// <returns>Returns the ID of the event object it registered to its event list.</returns>
        public static int OnEvent<T1, T2, T3>(string eventName, Action<T1, T2, T3> eventAction)
        {
            return RegisterEvent(eventName,
                   (object obj1, object obj2, object obj3, object obj4, object obj5) => {
                       if (eventAction == null)
                           return false;
                       // Each argument is cast on its own, so one mismatched slot turns only that
                       // argument into its default.
                       eventAction(CastToGeneric<T1>(obj1), CastToGeneric<T2>(obj2), CastToGeneric<T3>(obj3));
                       return true;
                   });
        }
        /// <summary>
        /// Register a generic event call with 4 parameters. The event stays registered and fires every time its event-name is called.
        /// </summary>
        /// <typeparam name="T1">The type of the 1st parameter being passed through the event controller</typeparam>
        /// <typeparam name="T2">The type of the 2nd parameter being passed through the event controller</typeparam>
        /// <typeparam name="T3">The type of the 3rd parameter being passed through the event controller</typeparam>
        /// <typeparam name="T4">The type of the 4th parameter being passed through the event controller</typeparam>
        /// <param name="eventName">The name of the event to register to</param>
        /// <param name="eventAction">A System.Action that takes 4 generic parameters.</param>
        /// <returns>Returns the ID of the event object it registered to its event list.</returns>
        public static int OnEvent<T1, T2, T3, T4>(string eventName, Action<T1, T2, T3, T4> eventAction)
        {
            return RegisterEvent(eventName,
                   (object obj1, object obj2, object obj3, object obj4, object obj5) => {
                       if (eventAction == null)
                           return false;
                       // The fifth slot is never read by this overload.
                       eventAction(CastToGeneric<T1>(obj1), CastToGeneric<T2>(obj2), CastToGeneric<T3>(obj3), CastToGeneric<T4>(obj4));
                       return true;
                   });
        }
        /// <summary>
        /// Register a generic event call with 5 parameters. The event stays registered and fires every time its event-name is called.
        /// </summary>
        /// <typeparam name="T1">The type of the 1st parameter being passed through the event controller</typeparam>
        /// <typeparam name="T2">The type of the 2nd parameter being passed through the event controller</typeparam>
        /// <typeparam name="T3">The type of the 3rd parameter being passed through the event controller</typeparam>
        /// <typeparam name="T4">The type of the 4th parameter being passed through the event controller</typeparam>
        /// <typeparam name="T5">The type of the 5th parameter being passed through the event controller</typeparam>
        /// <param name="eventName">The name of the event to register to</param>
        /// <param name="eventAction">A GenericEventAction that takes 5 generic parameters.</param>
        /// <returns>Returns the ID of the event object it registered to its event list.</returns>
        public static int OnEvent<T1, T2, T3, T4, T5>(string eventName, GenericEventAction<T1, T2, T3, T4, T5> eventAction)
        {
            return RegisterEvent(eventName,
                   (object obj1, object obj2, object obj3, object obj4, object obj5) => {
                       if (eventAction == null)
                           return false;
                       // All five slots are cast. A failed cast never throws to the caller, but an
                       // exception from the action itself propagates out of TriggerEvent.
                       eventAction(CastToGeneric<T1>(obj1), CastToGeneric<T2>(obj2), CastToGeneric<T3>(obj3), CastToGeneric<T4>(obj4), CastToGeneric<T5>(obj5));
                       return true;
                   });
        }

        // Function event listeners

        /// <summary>
        /// Register a generic event call with 0 parameters which return a bool. Whether the event is called again or not is defined by the return value of the supplied Func.
        /// If the function returns true, the event is not removed and will fire again next time its event-name is called. If the function returns false, the event action is removed from the event controller.
        /// </summary>
        /// <param name="eventName">The name of the event to register to</param>
        /// <param name="eventAction">A System.Func action that takes 0 parameter and returns a boolean dictating whether to try executing this event next time its event name is called.</param>
        /// <returns>Returns the ID of the event object it registered to its event list.</returns>
        public static int OnEvent(string eventName, Func<bool> eventAction)
        {
            // The Func's result is returned unchanged, so false unregisters the handler after this
            // call.
            return RegisterEvent(eventName,
                (object obj1, object obj2, object obj3, object obj4, object obj5) => {
                    if (eventAction == null)
                        return false;
                    // The trigger's values are not passed to a zero-parameter Func.
                    return eventAction();
                });
        }
        /// <summary>
        /// Register a generic event call with 1 parameter which return a bool. Whether the event is called again or not is defined by the return value of the supplied Func.
        /// If the function returns true, the event is not removed and will fire again next time its event-name is called. If the function returns false, the event action is removed from the event controller.
        /// </summary>
        /// <typeparam name="T">The type of parameter being passed through the event controller</typeparam>
        /// <param name="eventName">The name of the event to register to</param>
        /// <param name="eventAction">A System.Func action that takes 1 generic parameter and returns a boolean dictating whether to try executing this event next time its event name is called.</param>
        /// <returns>Returns the ID of the event object it registered to its event list.</returns>
        public static int OnEvent<T>(string eventName, Func<T, bool> eventAction)
        {
            return RegisterEvent(eventName,
                (object obj1, object obj2, object obj3, object obj4, object obj5) => {
                    if (eventAction == null)
                        return false;
                    // The result of the cast call decides whether the handler stays, so a
                    // default(T) argument still counts as a normal invocation.
                    return eventAction(CastToGeneric<T>(obj1));
                });
        }
        /// <summary>
        /// Register a generic event call with 2 parameters which return a bool. Whether the event is called again or not is defined by the return value of the supplied Func.
        /// If the function returns true, the event is not removed and will fire again next time its event-name is called. If the function returns false, the event action is removed from the event controller.
        /// </summary>
        /// <typeparam name="T1">The type of the 1st parameter being passed through the event controller</typeparam>
        /// <typeparam name="T2">The type of the 2nd parameter being passed through the event controller</typeparam>
        /// <param name="eventName">The name of the event to register to</param>
        /// <param name="eventAction">A System.Func action that takes 2 generic parameter and returns a boolean dictating whether to try executing this event next time its event name is called.</param>
        /// <returns>Returns the ID of the event object it registered to its event list.</returns>
        public static int OnEvent<T1, T2>(string eventName, Func<T1, T2, bool> eventAction)
        {
            return RegisterEvent(eventName,
                   (object obj1, object obj2, object obj3, object obj4, object obj5) => {
                       if (eventAction == null)
                           return false;
                       // Returning false removes only this handler. Others under the same name are
                       // unaffected and still run in the same pass.
                       return eventAction(CastToGeneric<T1>(obj1), CastToGeneric<T2>(obj2));
                   });
        }
        /// <summary>
        /// Register a generic event call with 3 parameters which return a bool. Whether the event is called again or not is defined by the return value of the supplied Func.
        /// If the function returns true, the event is not removed and will fire again next time its event-name is called. If the function returns false, the event action is removed from the event controller.
        /// </summary>
        /// <typeparam name="T1">The type of the 1st parameter being passed through the event controller</typeparam>
        /// <typeparam name="T2">The type of the 2nd parameter being passed through the event controller</typeparam>
        /// <typeparam name="T3">The type of the 3rd parameter being passed through the event controller</typeparam>
        /// <param name="eventName">The name of the event to register to</param>
        /// <param name="eventAction">A System.Func action that takes 3 generic parameter and returns a boolean dictating whether to try executing this event next time its event name is called.</param>
        /// <returns>Returns the ID of the event object it registered to its event list.</returns>
        public static int OnEvent<T1, T2, T3>(string eventName, Func<T1, T2, T3, bool> eventAction)
        {
            return RegisterEvent(eventName,
                   (object obj1, object obj2, object obj3, object obj4, object obj5) => {
                       if (eventAction == null)
                           return false;
                       // Casts happen before the call, so mismatched slots reach the Func as
                       // defaults, never as exceptions.
                       return eventAction(CastToGeneric<T1>(obj1), CastToGeneric<T2>(obj2), CastToGeneric<T3>(obj3));
                   });
        }
        /// <summary>
        /// Register a generic event call with 4 parameters which return a bool. Whether the event is called again or not is defined by the return value of the supplied Func.
        /// If the function returns true, the event is not removed and will fire again next time its event-name is called. If the function returns false, the event action is removed from the event controller.
        /// </summary>
        /// <typeparam name="T1">The type of the 1st parameter being passed through the event controller</typeparam>
        /// <typeparam name="T2">The type of the 2nd parameter being passed through the event controller</typeparam>
        /// <typeparam name="T3">The type of the 3rd parameter being passed through the event controller</typeparam>
        /// <typeparam name="T4">The type of the 4th parameter being passed through the event controller</typeparam>
        /// <param name="eventName">The name of the event to register to</param>
        /// <param name="eventAction">A System.Func action that takes 4 generic parameter and returns a boolean dictating whether to try executing this event next time its event name is called.</param>
        /// <returns>Returns the ID of the event object it registered to its event list.</returns>
        public static int OnEvent<T1, T2, T3, T4>(string eventName, Func<T1, T2, T3, T4, bool> eventAction)
        {
            return RegisterEvent(eventName,
                   (object obj1, object obj2, object obj3, object obj4, object obj5) => {
                       if (eventAction == null)
                           return false;
                       // Keep-or-drop follows the Func's return value, as with the other bool
                       // overloads.
                       return eventAction(CastToGeneric<T1>(obj1), CastToGeneric<T2>(obj2), CastToGeneric<T3>(obj3), CastToGeneric<T4>(obj4));
                   });
        }
        /// <summary>
        /// Register an event call with 5 parameters which return a bool. Whether the event is called again or not is defined by the return value of the supplied delegate.
        /// If the delegate returns true, the event is not removed and will fire again next time its event-name is called. If the delegate returns false, the event action is removed from the event controller.
        /// </summary>
        /// <typeparam name="T1">The type the 1st parameter is cast to before being passed on</typeparam>
        /// <typeparam name="T2">The type the 2nd parameter is cast to before being passed on</typeparam>
        /// <typeparam name="T3">The type the 3rd parameter is cast to before being passed on</typeparam>
        /// <typeparam name="T4">The type the 4th parameter is cast to before being passed on</typeparam>
        /// <typeparam name="T5">The type the 5th parameter is cast to before being passed on</typeparam>
        /// <param name="eventName">The name of the event to register to</param>
        /// <param name="eventAction">An EventDelegate that takes 5 parameters and returns a boolean dictating whether to try executing this event next time its event name is called.</param>
        /// <returns>Returns the ID of the event object it registered to its event list.</returns>
        public static int OnEvent<T1, T2, T3, T4, T5>(string eventName, EventDelegate eventAction)
        {
            // T1 to T5 only filter the values. Each slot is cast and then passed on as object, so
            // a value of the wrong type reaches eventAction as default(T) boxed.
            return RegisterEvent(eventName,
                   (object obj1, object obj2, object obj3, object obj4, object obj5) => {
                       if (eventAction == null)
                           return false;
                       // The delegate's bool decides whether this handler stays registered.
                       return eventAction(CastToGeneric<T1>(obj1), CastToGeneric<T2>(obj2), CastToGeneric<T3>(obj3), CastToGeneric<T4>(obj4), CastToGeneric<T5>(obj5));
                   });
        }

        // Event Callers

        /// <summary>
        /// Triggers an event with a given name. Passes no parameters to the executed actions. Actions will fire if they return true and be removed if they return false.
        /// Any events that are stale will not be fired.
        /// </summary>
        /// <param name="eventName">The name of the event being triggered</param>
        public static void TriggerEvent(string eventName)
        {
            // Every slot is null, so typed handlers receive default values.
            ExecuteEvent(eventName, null, null, null, null, null);
        }
        /// <summary>
        /// Triggers an event with a given name. Passes a single parameter to the executed actions. Actions will fire if they return true and be removed if they return false.
        /// Any events that are stale will not be fired.
        /// </summary>
        /// <param name="eventName">The name of the event being triggered</param>
        /// <param name="obj1">The parameter 1 that will be sent to the event calls registered.</param>
        public static void TriggerEvent(string eventName, object obj1)
        {
            // Slots two to five are sent as null. Handlers expecting more values get defaults for
            // them.
            ExecuteEvent(eventName, obj1, null, null, null, null);
        }
        /// <summary>
        /// Triggers an event with a given name. Passes two parameters to the executed actions. Actions will fire if they return true and be removed if they return false.
        /// Any events that are stale will not be fired.
        /// </summary>
        /// <param name="eventName">The name of the event being triggered</param>
        /// <param name="obj1">The parameter 1 that will be sent to the event calls registered.</param>
        /// <param name="obj2">The parameter 2 that will be sent to the event calls registered.</param>
        public static void TriggerEvent(string eventName, object obj1, object obj2)
        {
            ExecuteEvent(eventName, obj1, obj2, null, null, null);
        }
        /// <summary>
        /// Triggers an event with a given name. Passes three parameters to the executed actions. Actions will fire if they return true and be removed if they return false.
        /// Any events that are stale will not be fired.
        /// </summary>
        /// <param name="eventName">The name of the event being triggered</param>
        /// <param name="obj1">The parameter 1 that will be sent to the event calls registered.</param>
        /// <param name="obj2">The parameter 2 that will be sent to the event calls registered.</param>
        /// <param name="obj3">The parameter 3 that will be sent to the event calls registered.</param>
        public static void TriggerEvent(string eventName, object obj1, object obj2, object obj3)
        {
            ExecuteEvent(eventName, obj1, obj2, obj3, null, null);
        }
        /// <summary>
        /// Triggers an event with a given name. Passes four parameters to the executed actions. Actions will fire if they return true and be removed if they return false.
        /// Any events that are stale will not be fired.
        /// </summary>
        /// <param name="eventName">The name of the event being triggered</param>
        /// <param name="obj1">The parameter 1 that will be sent to the event calls registered.</param>
        /// <param name="obj2">The parameter 2 that will be sent to the event calls registered.</param>
        /// <param name="obj3">The parameter 3 that will be sent to the event calls registered.</param>
        /// <param name="obj4">The parameter 4 that will be sent to the event calls registered.</param>
        public static void TriggerEvent(string eventName, object obj1, object obj2, object obj3, object obj4)
        {
            ExecuteEvent(eventName, obj1, obj2, obj3, obj4, null);
        }
        /// <summary>
        /// Triggers an event with a given name. Passes five parameters to the executed actions. Actions will fire if they return true and be removed if they return false.
        /// Any events that are stale will not be fired.
        /// </summary>
        /// <param name="eventName">The name of the event being triggered</param>
        /// <param name="obj1">The parameter 1 that will be sent to the event calls registered.</param>
        /// <param name="obj2">The parameter 2 that will be sent to the event calls registered.</param>
        /// <param name="obj3">The parameter 3 that will be sent to the event calls registered.</param>
        /// <param name="obj4">The parameter 4 that will be sent to the event calls registered.</param>
        /// <param name="obj5">The parameter 5 that will be sent to the event calls registered.</param>
        public static void TriggerEvent(string eventName, object obj1, object obj2, object obj3, object obj4, object obj5)
        {
            // All triggers go through ExecuteEvent, which fires handlers in reverse registration
            // order.
            ExecuteEvent(eventName, obj1, obj2, obj3, obj4, obj5);
        }
        // Base event executor
        private static void ExecuteEvent(string eventName, object obj1, object obj2, object obj3, object obj4, object obj5)
        {
            // Triggering a name with no current subscribers is reported as an error, not silently
            // ignored. Removing the last handler therefore makes later triggers of that name log.
            if (!m_RegisteredEvents.ContainsKey(eventName))
            {
                PSLog.LogError(string.Format(m_unregisteredEventLog, eventName), true, false);
                return;
            }
            // This is the live list held by the dictionary, so removals below change the stored
            // registration directly.
            List<int> registeredEvents = m_RegisteredEvents[eventName];
            EventObject tempCallObject = null;
            int iID = -1;
            // Walking the list from the end lets RemoveAt drop the current entry without shifting
            // any entry still to be visited. The start index is read once, so handlers registered
            // during this pass land past it and first fire on the next trigger.
            for (int i = registeredEvents.Count - 1; i >= 0; i--)
            {
                iID = registeredEvents[i];
                // An ID with no object behind it is pruned from the name's list here, so lists
                // left behind by removals are trimmed lazily on the next trigger.
                if (!m_RegisteredEventObjects.ContainsKey(iID))
                {
                    registeredEvents.RemoveAt(i);
                    continue;
                }
                tempCallObject = m_RegisteredEventObjects[iID];
                // A null object is skipped but its ID stays in the list, so it is checked again on
                // every trigger.
                if (tempCallObject != null)
                {
                    // A false return drops the handler from both dictionaries at once. The
                    // void-action wrappers always return true, so only the bool-returning
                    // overloads, or a null action, can unregister this way.
                    if (!tempCallObject.EventCall(obj1, obj2, obj3, obj4, obj5))
                    {
                        m_RegisteredEventObjects.Remove(iID);
                        registeredEvents.RemoveAt(i);
                    }
                }
            }

            // An empty list takes its name with it, so GetRegisteredIDs returns null afterwards
            // and a later trigger of the name logs the unregistered error.
            if (0 == registeredEvents.Count)
                m_RegisteredEvents.Remove(eventName);
        }

        /// <summary>
        /// Generates a new event and adds it to the events list.
        /// </summary>
        /// <param name="eventName">The name of the event to add. If this event name hasn't been used yet it will add a new event string key to the list, otherwise it will be added to that existing event name.</param>
        /// <param name="eventAction">The action to add for execution when the event name gets triggered.</param>
        /// <returns>Returns the Event ID assigned to the new event object.</returns>
        private static int RegisterEvent(string eventName, EventDelegate eventAction)
        {
            // The counter is incremented before use, so the first ID handed out is 1 and -1 never
            // appears as a registered ID. Add throws ArgumentException if the ID is already
            // present in m_RegisteredEventObjects.
            int eventID = m_startEventID += 1;
            EventObject newEvent = new EventObject();
            newEvent.EventID = eventID;
            newEvent.EventCall = eventAction;
            // The object is stored before the name list gets the ID, so every ID in a name list
            // refers to an object at the time it is added.
            m_RegisteredEventObjects.Add(eventID, newEvent);
            // A null eventName makes the dictionary throw ArgumentNullException. By then the
            // object is already in m_RegisteredEventObjects and the counter has already advanced.
            if (!m_RegisteredEvents.ContainsKey(eventName))
                m_RegisteredEvents[eventName] = new List<int>();
            // The same name may hold many IDs. Registering the same action twice gives two IDs,
            // and that action fires twice per trigger.
            m_RegisteredEvents[eventName].Add(eventID);
            return eventID;
        }

        /// <summary>
        /// Tries to cast the 'object' to a generic type's object. Returns an empty generic object on failure.
        /// </summary>
        /// <typeparam name="T">The type of object to cast to.</typeparam>
        /// <param name="toConvert">The object to convert to the target generic type</param>
        /// <returns>The generic converted object.</returns>
        private static T CastToGeneric<T>(object toConvert)
        {
            T val;
            // A value of the wrong type throws InvalidCastException, and null unboxed to a value
            // type throws too. Both fall back to default(T). For example, passing the string "5"
            // to an int handler delivers 0, and passing nothing to a bool handler delivers false.
            try { val = (T)toConvert; }
            catch { val = default(T); }
            return val;
        }
    }
}
