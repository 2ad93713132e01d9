// The adventure quest's art (see Prefab.cs): the quest's own bundle (_quests/<quest id>, here the stand-in
// server's StandInAdventure) with its UI config, the shared adventure bundle (_meta/_adventurequest/adventure:
// node, trail, popup and effects; its Paths/*.json node positions are files under Resources), and the main
// bundle's accumulator (the side-bar item a slot game shows), character roundel and progress dialog.
using UnityEngine;
using static DorveRo.Host.Prefabs.SlotPrefabs;

namespace DorveRo.Host.Prefabs
{
    public static partial class MetaPrefabs
    {
        const string AdventureBundle = "Bundles/_meta/_adventurequest/adventure/";
        const string AdventureMain = "prefabs/Dialogs/Meta/Adventure/";

        static void RegisterAdventure()
        {
            // The quest's config: three stages, each laid out along the "switchback" path of the adventure bundle.
            AdventureQuestUIConfig config = ScriptableObject.CreateInstance<AdventureQuestUIConfig>();
            config.StageConfigs = new[] { new AdventureQuestUIStageConfig(), new AdventureQuestUIStageConfig(), new AdventureQuestUIStageConfig() };
            config.DialogLogoAndText = new StageRoundelUIConfig();
            PlayerLoop.AddResource("Bundles/_quests/standinadventure/questUIConfig", config);

            // A node of a stage's path: its Animator plays its state (Active, Complete, CompleteLoop); its image's
            // bounds place the trail and size the active node's collider.
            GameObject node = Prefab.New(AdventureBundle + "Prefabs/Effects/NodeStates");
            node.AddComponent<Animator>();
            Prefab.Add<SpriteRenderer>(node, "Node/Image");
            Prefab.New(AdventureBundle + "Prefabs/Effects/Path");
            Prefab.New(AdventureBundle + "Defaults/Effects/DefaultAmbientFX");
            Prefab.New(AdventureBundle + "Prefabs/Effects/EndCelibration");
            Text(Prefab.New(AdventureBundle + "Prefabs/NodePopup"), "Dialog/dialogText");
            // The node's award: its amount, which its animation fades out (the clip's event, TriggerAlphaLerp).
            GameObject award = Prefab.New(AdventureBundle + "Prefabs/Effects/NodeAward");
            Text(award, "amountText");
            award.AddComponent<AdventureCollection>();
            award.AddComponent<AnimationEvents>().Events = new[] { "TriggerAlphaLerp" };

            GameObject roundel = Prefab.Main(AdventureMain + "BaseCharacterRoundel");
            Text(roundel, "Dialog/dialogText");
            Prefab.Add<CustomUIObjectController>(roundel, "Dialog/Symbol-CustomUISprite/character");
            roundel.AddComponent<AdventureQuestCharacterRoundel>();

            RegisterAdventureAccumulator();
            RegisterAdventureDialog();
        }

        /// <summary>The accumulator: its roundel (a button that opens the progress dialog), arm, meter and timer.</summary>
        static void RegisterAdventureAccumulator()
        {
            GameObject root = Prefab.Main(AdventureMain + "AdventureAccumulator");
            root.AddComponent<BoxCollider>();
            root.AddComponent<ScalingButton>();
            Prefab.Add<CustomUIObjectController>(root, "AccumRoundel/Symbol-CustomUISprite/Symbol").gameObject.AddComponent<SpriteRenderer>();
            GameObject arm = Prefab.Child(root, "AccumulatorArm");
            Sprite<tk2dSlicedSprite>(arm, "");
            foreach (string sprite in new[] { "Background", "Background/ArmFill", "Background/Shadow" })
                Sprite<tk2dSlicedSprite>(arm, sprite);
            Sprite<WheelWedge>(arm, "MilestoneMeter/MeterFill");
            Text(arm, "MilestoneIndicatorText");
            GameObject bar = AdventureProgressBar(arm, "ProgressBar");
            Sprite<tk2dClippedSprite>(bar, "ProgressFill/LeftEndCap");
            Sprite<tk2dSlicedSprite>(bar, "ProgressHilite");
            Sprite<tk2dSlicedSprite>(bar, "ProgressFlash/MainFill");
            Sprite<tk2dClippedSprite>(bar, "ProgressFlash/LeftEndCap");
            Sprite<tk2dClippedSprite>(bar, "ProgressFlash/RightEndCap");
            Prefab.Add<SpriteRenderer>(bar, "ProgressIndicator/Symbol-CustomUISprite/Symbol");
            foreach (string effect in new[] { "Bubbles", "ProgressIndicator/Glow", "ProgressIndicator/Pulse" })
                Prefab.Add<ParticleSystem>(bar, effect);
            Text(root, "Timer/Body/Text/TimerText").gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            Sprite(root, "Timer/Body/Background");
            root.AddComponent<AdventureQuestAccumulator>();
            Prefab.Main("prefabs/accumulator/LeftSideMeterRiseEffect");
        }

        /// <summary>
        /// The progress dialog: a slider of stage cards (Stage_0, which it copies for the other stages, with its
        /// nodes), the character's place, the quest's progress (timer, stage, bar), help and close buttons.
        /// </summary>
        static void RegisterAdventureDialog()
        {
            GameObject dialog = Prefab.Main(AdventureMain + "AdventureQuestProgressDialog");
            Slider slider = ShellPrefabs.Slider(dialog, "Body/Cards");
            Prefab.Child(slider.gameObject, "anchor/ui/Stage_0/Nodes");
            Prefab.Child(dialog, "Body/CharacterContainer");
            Text(dialog, "Body/QuestProgress/TimerAlertBanner/AlertCountText");
            Text(dialog, "Body/QuestProgress/StageTextBackground/NP-stageDescription");
            Text(AdventureProgressBar(dialog, "Body/QuestProgress/ProgressBar"), "ProgressText/AmountText");
            foreach (string button in new[] { "Body/HelpButton", "Body/NP-closeButton", "Body/HelpDialog-CustomUISprite/helpDialogCloseButton" })
                Button(dialog, button);
            dialog.AddComponent<AdventureQuestProgressDialog>().slider = slider;
        }

        /// <summary>A progress bar: its background and fill.</summary>
        static GameObject AdventureProgressBar(GameObject parent, string path)
        {
            GameObject bar = Prefab.Child(parent, path);
            Sprite<tk2dSlicedSprite>(bar, "ProgressBarBG");
            Sprite<tk2dSlicedSprite>(bar, "ProgressFill/MainFill");
            Sprite<tk2dClippedSprite>(bar, "ProgressFill/RightEndCap");
            bar.AddComponent<ProgressBarController>();
            return bar;
        }
    }

    /// <summary>
    /// The events of a prefab's animation clip (Unity calls each by name on the object as the clip plays; the
    /// engine stand-in's animator plays no clip): sent as the object starts.
    /// </summary>
    public sealed class AnimationEvents : MonoBehaviour
    {
        public string[] Events;

        void Start()
        {
            foreach (string name in Events) gameObject.SendMessage(name);
        }
    }
}
