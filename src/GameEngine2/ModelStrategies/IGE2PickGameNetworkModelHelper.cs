/*
 * Initializes network support and builds pick and game-complete request objects, both typed as
 * object.
 */
namespace GameEngine2.ModelStrategies
{
    public interface IGE2PickGameNetworkModelHelper
    {
        void Init();

        object CreatePickRequest();
        object CreateGameCompleteRequest();
    }
}
