namespace DorveRo.Analytics
{
    /// <summary>
    /// Keys of the state tags sent with an analytics event ("st1", "st2", "st3").
    /// </summary>
    public static class Field
    {
        public const string State1 = TrackingParam.ST1;
        public const string State2 = TrackingParam.ST2;
        public const string State3 = TrackingParam.ST3;
    }
}
