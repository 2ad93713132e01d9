/*
 * Error body read from failed JSON responses; NetworkManager blocks further play when
 * UpgradeRequired or SessionAcquiredElsewhere is set.
 */
using UnityEngine;

namespace DorveRo.Network.Models.Error
{
    public class ErrorResponse
    {
        public ErrorResponse()
        {

        }

        public string Message { get; set; }

        public bool SessionAcquiredElsewhere { get; set; }

        public bool UpgradeRequired { get; set; }
    }
}
