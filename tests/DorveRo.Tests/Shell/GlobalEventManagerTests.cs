/*
 * Tests GlobalEventManager's popup-suppression queue by raising EventManager's static events and
 * stepping the simulated player loop by time. The constructor gives each test a fresh loop, data
 * folder and Managers object. Each test removes its static handlers in finally so that later tests
 * don't see them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Shell
{
    /// <summary>GlobalEventManager's popup queue, driven by EventManager's events as the game raises them.</summary>
    public class GlobalEventManagerTests
    {
        public GlobalEventManagerTests()
        {
            PlayerLoop.Reset();
            // Each test gets its own random folder under the temp path, so saved data can't carry
            // over from one test to the next.
            PlayerLoop.PersistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dorvero-tests", Path.GetRandomFileName())).FullName;
            new GameObject("Managers").AddComponent<SlotsConfigManager>();
        }

        [Fact]
        public void A_level_up_with_the_dialog_turned_off_skips_the_queue_and_ends_half_a_second_later()
        {
            PlayerPrefs.SetInt("PlayerPrefs_LevelUpDialogOn", 0);
            GlobalEventManager global = GlobalEventManager.GetInstance();
            int ended = 0;
            EventManager.LevelUpEndHandler onEnd = () => ended++;
            EventManager.LevelUpEnd += onEnd;
            try
            {
                // With the dialog preference at 0, the level-up goes straight to a timed end
                // instead of into the suppression queue, so nothing is pending.
                EventManager.OnLevelUpStart(12, 0, 5, 0);
                Assert.False(global.SupressedEventsPending());
                PlayerLoop.RunFor(0.4f);
                Assert.Equal(0, ended);
                // The two steps add up to 0.6 s. Checking at 0.4 s and again at 0.6 s places the
                // end on both sides of half a second.
                PlayerLoop.RunFor(0.2f);
                Assert.Equal(1, ended);
            }
            finally
            {
                EventManager.LevelUpEnd -= onEnd;
            }
        }

        [Fact]
        public void Suppressed_popups_wait_then_run_highest_priority_first_one_at_a_time_and_the_drain_is_announced()
        {
            GlobalEventManager global = GlobalEventManager.GetInstance();
            var order = new List<string>();
            EventManager.SuppressionQueueDrainedHandler drained = () => order.Add("drained");
            EventManager.SuppressionQueueDrained += drained;
            try
            {
                EventManager.OnSuppressPopup(true);
                // The quest action calls CheckSupressQueue itself, so once it runs, the next entry
                // follows, or the drain is announced if the queue is empty.
                global.AddToSuppresionQueue(() => { order.Add("quest"); global.CheckSupressQueue(); }, GlobalEventManager.GLOBAL_PRIORITY_QUEST_COMPLETION_DIALOG);
                global.AddToSuppresionQueue(() => order.Add("level up"), GlobalEventManager.GLOBAL_PRIORITY_SHOW_LEVEL_UP_DIALOG);
                global.CheckSupressQueue();
                Assert.DoesNotContain("level up", order);

                order.Clear();
                EventManager.OnSuppressPopup(false);
                // Managers of earlier scenes still listen to the static event (and report their empty queues).
                var ours = order.SkipWhile(x => x == "drained").ToList();
                Assert.Equal(new[] { "level up" }, ours);   // the next one waits until this one is done

                // The level-up action does not re-check the queue, so this call starts the quest.
                // The quest's own check then finds the queue empty and raises the drain, which
                // gives level up, quest, drained.
                global.CheckSupressQueue();
                Assert.Equal(new[] { "level up", "quest", "drained" }, order.SkipWhile(x => x == "drained"));
                Assert.False(global.SupressedEventsPending());
            }
            finally
            {
                EventManager.SuppressionQueueDrained -= drained;
            }
        }
    }
}
