/*
 * Lists two celebration kinds: a standard chip doober and a standard ticket doober.
 */
using Newtonsoft.Json;

public enum AdventureCelebrationType
{
	StandardChipDoober,
	StandardTicketDoober
}
