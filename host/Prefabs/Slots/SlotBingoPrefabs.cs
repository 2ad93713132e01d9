// The bingo event's art that a slot game's view shows while the event is on (see Prefab.cs): the _games/bingo
// bundle's asset config with the ball that the reels' symbols carry (BingoBallSubSymbol) and the game's
// bingo accumulator (BingoAccumulator), which every game's BuildGameView builds, and the dialogs that it opens (Meta/Bingo.cs).
using System.Collections.Generic;
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class SlotPrefabs
    {
        static void RegisterBingo()
        {
            // The config is registered under its resource path first, and its fields are filled on
            // the same instance afterwards.
            BingoAssetConfig config = ScriptableObject.CreateInstance<BingoAssetConfig>();
            PlayerLoop.AddResource("Bundles/_games/bingo/BingoAssetConfig", config);

            config.BingoBallSubSymbol = PlayerLoop.NewPrefab("BingoBallSubSymbol");
            BingoBallSubSymbol ball = config.BingoBallSubSymbol.AddComponent<BingoBallSubSymbol>();
            // The ball has a single option, Ball, which carries an Animator, starts inactive and
            // is the only entry added to BallOptions.
            GameObject option = Prefab.Child(config.BingoBallSubSymbol, "Ball");
            option.AddComponent<Animator>();
            option.SetActive(false);
            ball.BallOptions.Add(option);
            ball.ReelStopEffect = Prefab.Child(config.BingoBallSubSymbol, "ReelStopEffect");
            // The reel stop effect also starts inactive.
            ball.ReelStopEffect.SetActive(false);

            // The same new prefab is both the config's BingoAccumulator and the root. Its collider
            // and ScalingButton make the whole accumulator pressable.
            GameObject root = config.BingoAccumulator = PlayerLoop.NewPrefab("BingoAccumulator");
            root.AddComponent<BoxCollider>();
            root.AddComponent<ScalingButton>();
            GameObject effect = Prefab.Child(root, "SpecialEffect");
            GameObject roundel = Prefab.Child(root, "AccumRoundel");
            tk2dSlicedSprite bar = Sprite<tk2dSlicedSprite>(root, "AccumBar");
            tk2dSlicedSprite barFill = Sprite<tk2dSlicedSprite>(root, "AccumBar/Accum_frame_fill");
            tk2dSlicedSprite barCount = Sprite<tk2dSlicedSprite>(root, "AccumBar/Accum_frame_countbar");
            tk2dSlicedSprite barShadow = Sprite<tk2dSlicedSprite>(root, "AccumBar/Accum_frame_shadow");
            tk2dTextMesh text = Text(root, "AccumBar/Accum_desc_text");
            GameObject meter = Prefab.Child(root, "AccumMeter");
            // The WheelWedge under AccumMeter fills two fields below: meterWedge as the component
            // and meterFill as its GameObject.
            WheelWedge wedge = Sprite<WheelWedge>(meter, "AccumMeterFill");
            GameObject progress = Prefab.Child(root, "ProgressBar");
            // None of these progress bar sprites is kept in a field; the accumulator reaches the
            // bar only through the ProgressBarController added to ProgressBar at the wiring step.
            Sprite<tk2dSlicedSprite>(progress, "ProgressBarBG");
            Sprite<tk2dSlicedSprite>(progress, "ProgressFill/MainFill");
            Sprite<tk2dClippedSprite>(progress, "ProgressFill/RightEndCap");
            Sprite<tk2dSlicedSprite>(progress, "ProgressHilite");
            Sprite<tk2dSlicedSprite>(progress, "ProgressFlash/MainFill");
            Sprite<tk2dClippedSprite>(progress, "ProgressFlash/LeftEndCap");
            Sprite<tk2dClippedSprite>(progress, "ProgressFlash/RightEndCap");
            ParticleSystem bubbles = Prefab.Add<ParticleSystem>(root, "Bubbles");
            ParticleSystem glow = Prefab.Add<ParticleSystem>(root, "CoinGlow");
            ParticleSystem pulse = Prefab.Add<ParticleSystem>(root, "CoinPulse");
            ParticleSystem change = Prefab.Add<ParticleSystem>(root, "TicketChange");
            GameObject indicator = Prefab.Child(root, "ProgressMeterSprite");
            // The odometer gets exactly one wheel, whose number reel is the Numbers text, so
            // WheelList holds that single wheel.
            OdometerWidgetController odometer = Prefab.Add<OdometerWidgetController>(root, "TicketOdometer");
            OdometerWheel wheel = Prefab.Add<OdometerWheel>(odometer.gameObject, "Wheel");
            wheel.NumberReel = Text(wheel.gameObject, "Numbers");
            odometer.WheelList = new List<OdometerWheel> { wheel };

            // BingoAccumulator is added only after every child exists, so each field below can be
            // assigned an object that has already been built.
            BingoAccumulator accumulator = root.AddComponent<BingoAccumulator>();
            accumulator.SpecialEffectObject = effect;
            accumulator.TicketOdometer = odometer;
            accumulator.ProgressBar = progress.AddComponent<ProgressBarController>();
            accumulator.ProgressMeterSprite = indicator;
            // The animator goes on the root itself, beside the ScalingButton.
            accumulator.AccumAnimator = root.AddComponent<Animator>();
            accumulator.roundel = roundel;
            accumulator.bar = bar.gameObject;
            accumulator.barFill = barFill.gameObject;
            accumulator.barCountFill = barCount.gameObject;
            accumulator.barShadow = barShadow.gameObject;
            accumulator.meter = meter;
            accumulator.meterFill = wedge.gameObject;
            accumulator.meterWedge = wedge;
            accumulator.descriptionText = text;
            accumulator.bubbleEffect = bubbles;
            accumulator.coinGlowEffect = glow;
            accumulator.coinPulseEffect = pulse;
            accumulator.TicketChangeEffect = change;
            // The bet banner, its text and arrow, the roundel's logo and the arm are created
            // inline as they are assigned.
            accumulator.BetBanner = Sprite<tk2dSlicedSprite>(root, "BetBanner");
            accumulator.BetBannerText = Text(root, "BetBanner/Text");
            accumulator.BetBannerArrow = Sprite(root, "BetBanner/Arrow");
            accumulator.BingoLogo = Sprite(root, "AccumRoundel/Logo");
            accumulator.AccumArmSprite = Sprite<tk2dSlicedSprite>(root, "AccumArm");
            // The hit effect is a bare prefab with nothing added.
            config.AccumulatorHitEffect = PlayerLoop.NewPrefab("AccumulatorHitEffect");
            // The filled config is passed on last, once all its prefab fields are set.
            MetaPrefabs.RegisterBingo(config);
        }
    }
}
