/*
 * Startup error body; a coded startup failure with ShouldCreateNewAccount set makes NetworkManager
 * raise OnAccountReset.
 */
using UnityEngine;

namespace DorveRo.Network.Models.Error
{
    public class StartupErrorResponse: ErrorResponse
    {
        public StartupErrorResponse()
        {

        }

        public bool ShouldCreateNewAccount { get; set; }
    }
}
