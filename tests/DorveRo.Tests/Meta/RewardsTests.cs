using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DorveRo.MyVegas.Mobile.Network.Models;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Meta
{
    /// <summary>Rewards: the client's loyalty check before a reward purchase.</summary>
    public class RewardsTests : IDisposable
    {
        private readonly List<string> log = new List<string>();

        public RewardsTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "dorvero-meta-rewards-" + Guid.NewGuid().ToString("N"));
            new GameObject("Managers").AddComponent<SlotsConfigManager>();   // as the scene holds it
            // The "main" bundle is read from the resources, as the host's manifest has it; only the loyalty notice is there.
            PlayerLoop.AddResource("Bundles/AssetManifest-Android", new TextAsset("{\"meta\":{},\"bundles\":{\"main\":{\"type\":\"resource\"}},\"configs\":{}}"));
            GameObject notice = PlayerLoop.NewPrefab("InsufficientLoyaltyDialog");
            notice.AddComponent<InsufficientLoyaltyDialog>();
            PlayerLoop.AddResource("Bundles/main/prefabs/Dialogs/InsufficientLoyaltyDialog", notice);
            var viewport = new GameObject("Viewport");   // the cameras the scene holds
            foreach (string camera in new[] { "MainCamera", "DialogCamera", "UI-DialogCamera", "UICamera" })
                new GameObject(camera).AddComponent<Camera>().transform.parent = viewport.transform;
            viewport.transform.Find("MainCamera").gameObject.tag = "MainCamera";
            EffectsManager.GetInstance<SlotsEffectsManager>().SetTapEffectEnabled(false);   // as Bootstrap makes it; no touch to sparkle at
            Application.logMessageReceived += OnLog;
            Facebook.Unity.FB.LogOut();
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            log.Add(condition);
        }

        internal static void Add(GameObject root, string path, params Type[] components)
        {
            Transform parent = root.transform;
            foreach (string name in path.Split('/'))
            {
                Transform child = parent.Find(name);
                if (child == null)
                {
                    child = new GameObject(name).transform;
                    child.parent = parent;
                }
                parent = child;
            }
            foreach (Type component in components)
            {
                if (component == typeof(HyperLinkText))
                    Add(parent.gameObject, "text", typeof(tk2dTextMesh));
                parent.gameObject.AddComponent(component);
            }
        }

        /// <summary>The reward purchase dialog's prefab (of the "main" bundle) as its Awake looks it up.</summary>
        internal static GameObject PurchaseDialogPrefab()
        {
            GameObject dialog = PlayerLoop.NewPrefab("RewardPurchaseDialogShell");
            const string ui = "Body/InnerTextScrollArea/Slider/anchor/ui/";
            Type text = typeof(tk2dTextMesh), link = typeof(HyperLinkText), button = typeof(ScalingButton), input = typeof(InputTextfield);
            Add(dialog, "Body/SharedShell/RewardNameText", text);
            Add(dialog, "Body/SharedShell/RewardLocationText", text);
            Add(dialog, "Body/SharedShell/RewardImage/RewardImagePlane");
            Add(dialog, "Body/InnerTextScrollArea/Slider/collider", typeof(BoxCollider));
            Add(dialog, "Body/InnerTextScrollArea/Slider", typeof(Slider));
            Add(dialog, "Body/InnerTextScrollArea/InnerTextBackground");
            Add(dialog, "Body/RewardDescAndTermsOverviewShell/AcceptTerms/NP-acceptTermsCheckbox", typeof(GameObjectCheckbox));
            Add(dialog, "Body/RewardDescAndTermsOverviewShell/LevelLockInfo/VIPIcon", typeof(tk2dSprite), typeof(VIPIcon));
            Add(dialog, "Body/RewardDescAndTermsOverviewShell/LevelLockInfo/NextButtonLockIcon", typeof(tk2dSprite));
            Add(dialog, "Body/RewardDescAndTermsOverviewShell/LevelLockInfo/BuyButtonLockIcon", typeof(tk2dSprite));
            Add(dialog, "Body/RewardDescAndTermsOverviewShell/NP-nextButton", button);
            Add(dialog, "Body/RewardDescAndTermsOverviewShell/SoldOutButton", button);
            Add(dialog, "Body/RewardPurchaseShell/BuyButton", button);
            Add(dialog, "Body/PurchaseConfirmedShell/NP-walletButton", button);
            Add(dialog, "Body/RewardFullDescAndTermsShell/NP-backButton", button);
            Add(dialog, ui + "RewardDescAndTermsOverviewContent/CenteredAnchor/Content/Description/RewardShortDescText", text);
            Add(dialog, ui + "RewardDescAndTermsOverviewContent/CenteredAnchor/Content/Description/NP-fullRewardDescLink", link);
            Add(dialog, ui + "RewardDescAndTermsOverviewContent/CenteredAnchor/Content/Redemption/RedemptionPeriodText", text);
            Add(dialog, ui + "RewardDescAndTermsOverviewContent/CenteredAnchor/Content/RewardTerms/NP-rewardTermsAndCondLink", link);
            Add(dialog, ui + "RewardDescAndTermsOverviewContent", typeof(RewardDescAndTermsOverviewContent));
            Add(dialog, ui + "RewardUserDataEntryContent/NP-emailInputText", input);
            Add(dialog, ui + "RewardUserDataEntryContent/NP-firstNameInputText", input);
            Add(dialog, ui + "RewardUserDataEntryContent/NP-lastNameInputText", input);
            Add(dialog, ui + "RewardUserDataEntryContent", typeof(RewardUserDataEntryContent));
            Add(dialog, ui + "RewardPurchaseConfirmedContent/CodeText", text);
            Add(dialog, ui + "RewardPurchaseConfirmedContent/ExpirationText", text);
            Add(dialog, ui + "RewardPurchaseConfirmedContent", typeof(RewardPurchaseConfirmedContent));
            Add(dialog, ui + "RewardFullDescContent/FullRewardDescText", text);
            Add(dialog, ui + "RewardFullDescContent/NP-moreInfoLink", link);
            Add(dialog, ui + "RewardFullDescContent/MoreInfoText", text);
            Add(dialog, ui + "RewardFullDescContent", typeof(RewardFullDescContent));
            Add(dialog, ui + "RewardTermsContent/RewardTermsText", text);
            Add(dialog, ui + "RewardTermsContent/NP-myVEGASTermsAndCondLink", link);
            Add(dialog, ui + "RewardTermsContent", typeof(RewardTermsContent));
            // The content panes' link to their scroller.
            Slider slider = dialog.transform.Find("Body/InnerTextScrollArea/Slider").GetComponent<Slider>();
            foreach (Component pane in dialog.transform.Find(ui).GetComponentsInChildren<Component>(true))
            {
                FieldInfo field = pane.GetType().GetField("m_parentShellSlider", BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null) field.SetValue(pane, slider);
            }
            dialog.AddComponent<RewardPurchaseDialogShell>();
            return dialog;
        }

        private static RewardPurchaseDialogShell NewPurchaseDialog()
        {
            GameObject dialog = UnityEngine.Object.Instantiate(PurchaseDialogPrefab());
            PlayerLoop.RunFrame();
            return dialog.GetComponent<RewardPurchaseDialogShell>();
        }

        /// <summary>The reward the player picked in the rewards view (as SetSelectedRewardDetails keeps it).</summary>
        private static void Select(RewardPurchaseDialogShell dialog, decimal cost, Action cleared)
        {
            var details = JsonConvert.DeserializeObject<AvailableRewardDetails>("{\"Id\":7,\"NameShort\":\"Buffet\",\"Value\":" + cost + "}");
            typeof(RewardPurchaseDialogShell).GetField("m_selectedRewardDetails", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, details);
            typeof(RewardPurchaseDialogShell).GetField("m_clearSelectedRewardCallback", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, cleared);
        }

        [Fact]
        public void Buy_with_too_little_loyalty_shows_the_insufficient_loyalty_dialog_before_anything_else()
        {
            PlayerProgressManager.GetInstance().SetBalances(-1, 1000, -1, -1);
            RewardPurchaseDialogShell dialog = NewPurchaseDialog();
            ScalingButton buy = dialog.transform.Find("Body/RewardPurchaseShell/BuyButton").GetComponent<ScalingButton>();

            bool cleared = false;
            Select(dialog, 1001, () => cleared = true);
            buy.ChangeState(BaseButton.ButtonStateEnum.Pressed);
            PlayerLoop.RunFrames(5);

            Assert.True(cleared);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<InsufficientLoyaltyDialog>());

            // Exactly enough loyalty passes the client check (on to the Facebook login the purchase needs).
            log.Clear();
            cleared = false;
            Select(dialog, 1000, () => cleared = true);
            buy.ChangeState(BaseButton.ButtonStateEnum.Up);
            buy.ChangeState(BaseButton.ButtonStateEnum.Pressed);
            PlayerLoop.RunFrames(5);

            Assert.False(cleared);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<InsufficientLoyaltyDialog>());
            Assert.Contains(log, line => line.Contains("FacebookLoginDialog"));
        }
    }
}
