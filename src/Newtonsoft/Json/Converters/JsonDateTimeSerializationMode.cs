using System;
namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// Specifies how dates are serialized.
    /// </summary>
    public enum JsonDateTimeSerializationMode
    {
        /// <summary>
        /// Dates are written in the local time zone.
        /// Recommended setting when working locally on the same machine.
        /// </summary>
        Local,
        /// <summary>
        /// Dates are written in the Coordinated Universal Standard Time (UTC) time zone.
        /// Recommended setting when transporting between different time zones.
        /// </summary>
        Utc,
        /// <summary>
        /// For serializing dates without modifying the DateTimeKind (Unspecified) or without time zone information (Local/Utc).
        /// </summary>
        Unspecified,
        /// <summary>
        /// For serializing DateTime instances while perserving DateTimeKind and time zone information when possible (sacrificing interoperability).
        /// </summary>
        RoundtripKind
    }
}
