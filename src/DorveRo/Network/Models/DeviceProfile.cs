namespace DorveRo.Network.Models
{
    /// <summary>
    /// The client and device a request comes from; AuthenticationUtils sends it as headers.
    /// </summary>
    public class DeviceProfile
    {
        public DeviceProfile()
        {
        }

        public string ClientVersion { get; set; }
        public PlatformType Platform { get; set; }
        public string DeviceModel { get; set; }
        public string OperatingSystem { get; set; }
    }
}
