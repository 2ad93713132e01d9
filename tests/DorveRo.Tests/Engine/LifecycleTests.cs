using System.IO;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Engine
{
    /// <summary>The project's own MonoBehaviours run through their lifecycle on the stand-in's frame loop.</summary>
    public class LifecycleTests
    {
        public LifecycleTests()
        {
            PlayerLoop.Reset();
            // A new random temp folder for each test keeps persistent data from carrying over.
            PlayerLoop.PersistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dorvero-tests", Path.GetRandomFileName())).FullName;
        }

        [Fact]
        public void Pinwheel_grows_in_by_its_Start_coroutine_and_turns_to_the_spin_speed_in_Update()
        {
            var go = new GameObject("Pinwheel");
            go.transform.localScale = new Vector3(2f, 2f, 1f);
            var pinwheel = go.AddComponent<Pinwheel>();
            // Awake builds it at zero size; Start's coroutine waits 0.25 s before it grows.
            Assert.Equal(0f, go.transform.localScale.x);
            // 0.2 s is still inside the 0.25 s wait; 1.5 s more lets the grow reach the 2x scale
            // set before AddComponent.
            PlayerLoop.RunFor(0.2f);
            Assert.Equal(0f, go.transform.localScale.x);
            PlayerLoop.RunFor(1.5f);
            Assert.Equal(2f, go.transform.localScale.x, 3);

            bool reached = false;
            pinwheel.Spin(40f, 0f, 2f, () => reached = true);
            // The callback sets reached; up to 3000 frames are allowed, after which the speed must
            // be within 0.2 of 40.
            Assert.True(PlayerLoop.RunUntil(() => reached, 3000));
            Assert.InRange(pinwheel.speed, 39.8f, 40.2f);
            Assert.NotEqual(0f, go.transform.eulerAngles.z);
        }

        [Fact]
        public void BounceScript_puts_its_object_back_on_its_layer_after_a_bounce_started_during_the_last_ones_hold()
        {
            var go = new GameObject("Bounce");
            var bounce = go.AddComponent<BounceScript>();
            PlayerLoop.RunFor(0.6f);

            bounce.Bounce(8, 1.2f, Vector3.zero, 1f);   // up 0.2 s, down 0.2 s, held 1 s
            PlayerLoop.RunFor(0.6f);
            // At 0.6 s the first bounce is in its hold (up and down end at 0.4 s, hold to 1.4 s);
            // 2 s later both have ended and the layer is back to 0.
            bounce.Bounce(8, 1.2f, Vector3.zero, 1f);
            PlayerLoop.RunFor(0.2f);
            Assert.Equal(8, go.layer);

            PlayerLoop.RunFor(2f);
            Assert.Equal(0, go.layer);
        }

        [Fact]
        public void BlinkText_hides_its_text_after_half_a_period_and_shows_it_again_when_destroyed()
        {
            var go = new GameObject("Blink");
            go.AddComponent<tk2dTextMesh>();
            var renderer = go.AddComponent<MeshRenderer>();   // tk2d's text mesh draws through its MeshRenderer
            var blink = go.AddComponent<BlinkText>();
            blink.Frequency = 2f;   // 0.25 s a state

            // With 0.25 s a state: shown to 0.25 s, hidden to 0.5 s, shown to 0.75 s.
            PlayerLoop.RunFor(0.2f);
            Assert.True(renderer.enabled);
            PlayerLoop.RunFor(0.1f);
            Assert.False(renderer.enabled);
            Assert.True(go.activeSelf);
            PlayerLoop.RunFor(0.25f);
            Assert.True(renderer.enabled);

            PlayerLoop.RunFor(0.25f);
            // At 0.8 s the text is in a hidden state, so a visible renderer after the destroy
            // shows it was turned back on.
            Object.Destroy(blink);
            PlayerLoop.RunFrames(1);
            Assert.True(renderer.enabled);
        }
    }
}
