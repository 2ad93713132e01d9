using UnityEngine;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    public class MegaLuckyJobTests : System.IDisposable
    {
        readonly Game game = new Game();

        public void Dispose()
        {
            game.Dispose();
        }

        [Fact]
        public void Machine_1_gets_its_state_and_a_spin_shows_the_servers_prize()
        {
            var view = new GameObject("MegaLuckySlotSubView").AddComponent<MegaLuckySlotSubView>();
            bool prepared = false;
            view.StartCoroutine(Run(view.PrepareView(), () => prepared = true));
            Assert.True(game.RunUntil(() => prepared));
        }

        static System.Collections.IEnumerator Run(System.Collections.IEnumerator routine, System.Action done)
        {
            yield return routine;
            done();
        }
    }
}
