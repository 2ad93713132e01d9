using DorveRo.Analytics;
using System.Collections.Generic;

//implementation of ITrackingEvent
public class SlotsTrackingEvent : ITrackingEvent
{
	public SlotsTrackingEvent(TrackingSlots id, string name, TrackingEventTypes type = TrackingEventTypes.None,
					Dictionary<string, string> parameters = null, ThirdParty flags = ThirdParty.KONTAGENT)
	{
		eventId = id;
		eventName = name;
		eventType = type;
		// A passed dictionary is kept by reference, not copied, so adding "st1" below also changes
		// the caller's dictionary.
		this.parameters = parameters == null ? new Dictionary<string, string>() : parameters;
		// The type goes into "st1" only when the caller did not supply its own "st1", so a
		// caller's value always wins.
		if (type != TrackingEventTypes.None && !this.parameters.ContainsKey("st1"))
		{
			this.parameters.Add("st1", type.ToString());
		}
		jsonParameters = new Dictionary<string, string>();
		thirdPartyFlags = flags;
		// These booleans are fixed at construction from the flags, so trackers read them instead
		// of masking thirdPartyFlags themselves.
		useAdjust = ((flags & ThirdParty.ADJUST) == ThirdParty.ADJUST);
		useKontagent = ((flags & ThirdParty.KONTAGENT) == ThirdParty.KONTAGENT);
		// All bits of OTHERLEVELS must be set here; a flag value holding only some of them
		// leaves this false.
		useOtherLevels = ((flags & ThirdParty.OTHERLEVELS) == ThirdParty.OTHERLEVELS);
	}

	/// <summary>
	/// The null cast selects the main constructor, so this overload behaves exactly like passing no
	/// parameters.
	/// </summary>
	public SlotsTrackingEvent(TrackingSlots id, string name, TrackingEventTypes type, ThirdParty flags) : this(id, name, type, (Dictionary<string, string>) null, flags) { }


    /// <summary>
    /// event ID, should be of type Slots Event ID
    /// </summary>
    public TrackingSlots eventId { get; private set; }
	public string eventIdStr
    {
		get { return eventId.ToString(); }
    }

    /// <summary>
    /// event name (for ex: APP_START, FB_LOGIN, etc)
    /// </summary>
    public string eventName { get; private set; }

	/// <summary>
	/// event type (ui, cta, game, mission, offers, etc.)
	/// </summary>
	public TrackingEventTypes eventType { get; private set; }

    /// <summary>
    /// all normal event key-values stored here
    /// </summary>
    public Dictionary<string, string> parameters { get; private set; }

    /// <summary>
    /// some events need to be serialized into JSON in order to export them to vendors
    /// such events are stored here
    /// </summary>
    public Dictionary<string, string> jsonParameters { get; private set; }

    /// <summary>
    /// third party services this event should be sent to
    /// </summary>
    public ThirdParty thirdPartyFlags { get; private set; }

    //
    // various third party flags which helps all trackers decide if they should
    // process this event or not
    //
    public bool useAdjust { get; private set; }
    public bool useKontagent { get; private set; }
    public bool useOtherLevels { get; private set; }

	public SlotsTrackingEvent CreateCopy()
	{
		// The copy gets its own parameter dictionary, so edits to it leave this event untouched.
		// jsonParameters is not carried over and starts empty. The existing "st1" is not added
		// twice.
		return new SlotsTrackingEvent(eventId, eventName, eventType, new Dictionary<string, string>(parameters), thirdPartyFlags);
	}
}
