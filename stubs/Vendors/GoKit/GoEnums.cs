// Stand-in for GoKit (tweening library): its enums. GoEaseType also holds the extra names this game's
// locally modified GoKit uses (BackEaseIn, BackEaseOut, EaseInOutBack, Lerp, SpringEaseOut).
public enum GoEaseType
{
    Linear,

    SineIn,
    SineOut,
    SineInOut,

    QuadIn,
    QuadOut,
    QuadInOut,

    CubicIn,
    CubicOut,
    CubicInOut,

    QuartIn,
    QuartOut,
    QuartInOut,

    QuintIn,
    QuintOut,
    QuintInOut,

    ExpoIn,
    ExpoOut,
    ExpoInOut,

    CircIn,
    CircOut,
    CircInOut,

    ElasticIn,
    ElasticOut,
    ElasticInOut,

    BackIn,
    BackOut,
    BackInOut,

    BounceIn,
    BounceOut,
    BounceInOut,

    SpringEaseOut,

    BackEaseIn = BackIn,
    BackEaseOut = BackOut,
    EaseInOutBack = BackInOut,
    Lerp = Linear,
}

public enum GoTweenState
{
    Running,
    Paused,
    Complete,
    Destroyed,
}

/// <summary>Which clock drives a tween: scaled frame time, after the frame (LateUpdate), or unscaled time.</summary>
public enum GoUpdateType
{
    Update,
    LateUpdate,
    TimeScaleIndependentUpdate,
}

public enum GoLoopType
{
    RestartFromBeginning,
    PingPong,
}

public enum GoLookAtType
{
    None,
    NodeAhead,
    TargetTransform,
}
