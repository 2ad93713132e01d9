/*
 * Platforms are numbered implicitly from Unknown at zero, so reordering the members changes every
 * later value.
 */
namespace DorveRo.Network
{
    public enum PlatformType
    {
        /// <summary>
        /// Used for initialization.
        /// </summary>
        Unknown,
        Android,
        Ios,
        Unity,
        WindowsPhone,
        WebGL,
        WebPlayer,
        FacebookDesktop,
        Amazon,
        NovaDevice,
        NovaCashier
    }
}
