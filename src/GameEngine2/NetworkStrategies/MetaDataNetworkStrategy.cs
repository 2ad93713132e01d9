/*
 * Fetches game state metadata from the server when the GET_METADATA event fires. The request runs
 * as a coroutine through the shared network manager with recovery allowed. Handlers are registered
 * in Awake and removed when ON_DESTROY fires.
 */
using static GameEngine2.GameEvents;
using DorveRo.Network;
using System.Collections;

namespace GameEngine2.NetworkStrategies
{
    class MetaDataNetworkStrategy : ANetworkStrategy
    {
        public void Awake()
        {
            GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.GET_METADATA, Handle_GET_METADATA);
            GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.ON_DESTROY, Handle_ON_DESTROY);
        }

        private void Handle_GET_METADATA(object eventData)
        {
            StartCoroutine(GetMetaData(null));
        }

        private void Handle_ON_DESTROY(object eventData)
        {
            // While the application is quitting, listeners are left registered rather than
            // removed.
            if (!GE2GameManager.isApplicationQuitting)
            {
                GE2GameManager.GetInstance().Events.UnRegisterAll(this);
            }
        }

        public IEnumerator GetMetaData(object[] stringParams)
        {
            yield return StartCoroutine(NetworkManager.Instance.PerformRequest(
                () => new GE2Transaction<object>(RequestBuilder.Get(GetPath("state")), Bootstrap.Instance.StartUp),
                (transaction) => {
                    OnSuccess("GetMetaData", transaction as GE2Transaction);
                },
                (transaction) => {
                    OnFailure("GetMetaData");
                    return false;
                },
                allowRecovery: true
                ));

            // Waits one extra frame after the request coroutine finishes before ending.
            yield return null;
        }

        private void OnMetaDataSuccess(DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels.MetaData Response)
        {
            
        }
    }
}
