/*
 * Holds one analytics event: an id, a name, a type, string parameters, a separate set of JSON
 * parameters and the third-party services it should reach. The constructor derives one use flag
 * per service from the ThirdParty mask and tags typed events with an "st1" parameter. CreateCopy
 * gives a new event whose parameter dictionary can change without touching this one.
 */
using System.Collections.Generic;

namespace DorveRo.Analytics
{
    public class CommonTrackingEvent : ITrackingEvent
    {
        public TrackingCommon eventId { get; private set; }
        public string eventIdStr { get { return eventId.ToString(); } }
		public string eventName { get; private set; }
        public TrackingEventTypes eventType { get; private set; }
        public Dictionary<string, string> parameters { get; private set; }
        public Dictionary<string, string> jsonParameters { get; private set; }
        public ThirdParty thirdPartyFlags { get; private set; }
        public bool useKontagent { get; private set; }
        public bool useAdjust { get; private set; }
        public bool useOtherLevels { get; private set; }

        public CommonTrackingEvent(TrackingCommon id, string name, TrackingEventTypes type = TrackingEventTypes.None, Dictionary<string, string> parameters = null, ThirdParty flags = ThirdParty.KONTAGENT)
        {
            eventId = id;
            eventName = name;

            eventType = type;

            // A supplied dictionary is kept, not copied, so the "st1" entry added below also
            // appears in the caller's dictionary.
            this.parameters = parameters != null ? parameters : new Dictionary<string, string>();
            if (type != TrackingEventTypes.None && !this.parameters.ContainsKey("st1"))
            {
                this.parameters.Add("st1", type.ToString());
            }

            jsonParameters = new Dictionary<string, string>();

            thirdPartyFlags = flags;
            // Each flag is true only when every bit of that service's ThirdParty value is set in
            // flags.
            useAdjust = (flags & ThirdParty.ADJUST) == ThirdParty.ADJUST;
            useKontagent = (flags & ThirdParty.KONTAGENT) == ThirdParty.KONTAGENT;
            useOtherLevels = (flags & ThirdParty.OTHERLEVELS) == ThirdParty.OTHERLEVELS;
        }

        public CommonTrackingEvent(TrackingCommon id, string name, TrackingEventTypes type, ThirdParty flags) : this(id, name, type, null, flags)
        {
        }

        public CommonTrackingEvent CreateCopy()
        {
            // The copy starts with empty jsonParameters. Because "st1" is already in the copied
            // dictionary, the constructor does not add it again.
            CommonTrackingEvent newEvent = new CommonTrackingEvent(eventId, eventName, eventType, new Dictionary<string, string>(this.parameters), this.thirdPartyFlags);

            return newEvent;
        }
    }
}
