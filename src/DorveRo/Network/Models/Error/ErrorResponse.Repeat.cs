/*
 * General error body: a message plus two flags that default to false.
 */
namespace DorveRo.Network.Models.Error
{
    public class ErrorResponse
    {
        public string Message { get; set; }
        public bool SessionAcquiredElsewhere { get; set; }
        public bool UpgradeRequired { get; set; }
    }
}
