/*
 * Mirrors the five SystemInfo values NetworkManager passes to PutDeviceInfo: device name, memory
 * in megabytes, model, operating system and processor.
 */
using UnityEngine;

namespace DorveRo.Network.Models
{
    public class DeviceInfo
    {
        public DeviceInfo()
        {
            
        }

        public string DeviceName { get; set; }
        public int MemorySizeMegabytes { get; set; }
        public string ModelName { get; set; }
        public string OperatingSystemName { get; set; }
        public string ProcessorName { get; set; }
    }
}
