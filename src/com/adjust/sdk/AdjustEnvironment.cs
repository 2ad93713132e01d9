/*
 * Two environment choices: Sandbox, which is zero and the default, and Production.
 */
namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }
}
