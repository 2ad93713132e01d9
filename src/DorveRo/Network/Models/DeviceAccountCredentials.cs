/*
 * Plain pair of an account id and password, both settable strings with no validation.
 */
using UnityEngine;

namespace DorveRo.Network.Models
{
    public class DeviceAccountCredentials
    {
        public DeviceAccountCredentials()
        {
            
        }

        public string Id { get; set; }
        public string Password { get; set; }
    }
}
