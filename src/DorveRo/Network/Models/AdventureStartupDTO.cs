/*
 * Wraps one AdventureStateDTO, with no FromJson or dictionary parsing of its own.
 */
namespace DorveRo.Network.Models
{
    public class AdventureStartupDTO
    {
        public AdventureStartupDTO()
        {
        }

        public AdventureStateDTO PossibleAdventureState { get; set; }
    }
}
