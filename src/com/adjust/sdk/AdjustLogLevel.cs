/*
 * Levels run from Verbose at 1 to Assert at 6, so a default value of zero matches no member.
 */
namespace com.adjust.sdk
{
    public enum AdjustLogLevel
    {
        Verbose = 1,
        Debug,
        Info,
        Warn,
        Error,
        Assert
    }
}
