using DorveRo.Network.Models;

namespace DorveRo.Network
{
    /// <summary>
    /// An API controller for device info endpoints.
    /// </summary>
    public class DeviceInfoController : ApiController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInfoController"/> class.
        /// </summary>
        /// <param name="path">The base path to the API path(s.)</param>
        public DeviceInfoController(string path) : base(path) { }

        /// <summary>
        /// Uploads the device details of the signed-in user.
        /// </summary>
        public Transaction PutDeviceInfo(string deviceName, int memorySizeMegabytes, string modelName, string operatingSystemName, string processorName)
        {
            DeviceInfo deviceInfo = new DeviceInfo()
            {
                DeviceName = deviceName,
                MemorySizeMegabytes = memorySizeMegabytes,
                ModelName = modelName,
                OperatingSystemName = operatingSystemName,
                ProcessorName = processorName
            };
            RequestBuilder requestBuilder = RequestBuilder.Put(this.GetPath(), deviceInfo);
            return new Transaction(requestBuilder);
        }
    }
}
