/*
 * Tests how Manager.GetInstance resolves managers under a Managers object. A missing manager is
 * created once as a named child, a child already in the scene is reused, and a destroyed one is
 * replaced. The constructor resets the loop and data folder and creates the Managers parent that
 * each lookup expects.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Shell
{
    /// <summary>Manager.GetInstance: managers looked up under the "Managers" object, made once when missing.</summary>
    public class ManagerTests
    {
        private readonly GameObject managers;

        public ManagerTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.PersistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dorvero-tests", Path.GetRandomFileName())).FullName;
            managers = new GameObject("Managers");
        }

        [Fact]
        public void A_missing_manager_is_made_once_and_an_override_takes_its_base_managers_place()
        {
            CouponManager coupons = CouponManager.GetInstance();
            Assert.Same(managers.transform, coupons.transform.parent);
            Assert.Equal("CouponManager", coupons.gameObject.name);
            // A second lookup must return the same component rather than add another child.
            Assert.Same(coupons, CouponManager.GetInstance());

            // PlayerProgressManager is made under its base's name, so both lookups give the one object.
            PlayerProgressManager progress = PlayerProgressManager.GetInstance();
            Assert.Equal("PlayerProgressManagerBase", progress.gameObject.name);
            Assert.Same(progress, PlayerProgressManagerBase.GetInstance());
            // Passing true includes inactive children, so a disabled duplicate would also fail
            // this check.
            Assert.Single(managers.GetComponentsInChildren<PlayerProgressManagerBase>(true));
        }

        [Fact]
        public void A_manager_the_scene_holds_is_used_and_a_destroyed_one_is_made_again()
        {
            var sceneObject = new GameObject("CouponManager");
            sceneObject.transform.parent = managers.transform;
            CouponManager sceneCoupons = sceneObject.AddComponent<CouponManager>();

            Assert.Same(sceneCoupons, CouponManager.GetInstance());
            Assert.Single(managers.GetComponentsInChildren<CouponManager>(true));

            Object.Destroy(sceneObject);
            // Unity's Object.Destroy only takes effect at the end of the frame, so one frame is
            // run before the manager is looked up again.
            PlayerLoop.RunFrames(1);
            CouponManager again = CouponManager.GetInstance();
            // Unity's overloaded != treats destroyed objects as null. Assert.NotNull compares the
            // plain reference and would pass for a destroyed object.
            Assert.True(again != null);
            Assert.NotSame(sceneCoupons, again);
        }
    }
}
