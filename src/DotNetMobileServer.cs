/*
 * Wraps the client's backend calls behind one Unity component with callback-style methods. These
 * cover balances, rewards, store purchases and receipts, timed bonuses, the bonus machines, bingo,
 * and the per-game slot endpoints. InitializeDynamicEndpointControllers builds one endpoint
 * controller per group from the server's index. Each later method picks one of those controllers
 * and hands a request builder, a success handler and a failure handler to the shared network
 * manager's PerformRequest, which it runs as a coroutine on this component. Game-specific calls
 * choose both their controller and their response type with matching string switches on the game
 * name. The recovery methods rerun startup, fetch the game's metadata again and compare the
 * variant the server now wants with the cached one before reporting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using AssetManifestController = DorveRo.MyVegas.Mobile.Network.Controllers.AssetManifestController;
using VideoBonusController = DorveRo.MyVegas.Mobile.Network.Controllers.VideoBonusController;
using CouponController = DorveRo.MyVegas.Mobile.Network.Controllers.CouponController;
using DailyBonusController = DorveRo.MyVegas.Mobile.Network.Controllers.DailyBonusController;
using HourlyBonusController = DorveRo.MyVegas.Mobile.Network.Controllers.HourlyBonusController;
using PurchaseController = DorveRo.MyVegas.Mobile.Network.Controllers.PurchaseController;
using BalancesController = DorveRo.MyVegas.Mobile.Network.Controllers.BalancesController;
using ProgressiveController = DorveRo.MyVegas.Mobile.Network.Controllers.ProgressiveController;
using RewardsController = DorveRo.MyVegas.Mobile.Network.Controllers.RewardsController;
using GameController = DorveRo.MyVegas.Mobile.Network.Controllers.Games.IGameController;
using MegaLuckyMachineController = DorveRo.MyVegas.Mobile.Network.Controllers.MegaLuckyMachineController;
using MegaLuckyMachine2Controller = DorveRo.ZalvaRia.Mobile.Network.Controllers.MegaLuckyMachine2Controller;
using MegaLuckyMachine3Controller = DorveRo.ZalvaRia.Mobile.Network.Controllers.MegaLuckyMachine3Controller;
using IapProduct = DorveRo.Network.IapProduct;
using DorveRo.MyVegas.Mobile.Network;
using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.Network.Models.Error;
using DorveRo.Network.Models.Responses;
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models.Purchases;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using UnityEngine;
using GameEngine2;
using DorveRo;

/// <summary>
/// Facade over the game backend. Each public call starts a coroutine on this Manager, so the
/// request lives only as long as this component. The result comes back through the given callbacks,
/// not through a return value.
/// </summary>
public class DotNetMobileServer : Manager, IAdBonusServer
{
    /// <summary>
    /// Container for game specific endpoint controllers.
    /// <remarks>ByGameName is a mapping for when the caller only has the game name as a string, as opposed to some constant.</remarks>
    /// </summary>
    private class GamesNetworkControllers
    {
        /// <summary>
        /// Only the object initializer in InitializeDynamicEndpointControllers fills these fields,
        /// and each holds the controller for one game's endpoint. The switches in Game_GetMetaData,
        /// Slots_Spin, Slots_FreeSpin and Slots_SuperFreeSpin read them, and so do the per-game
        /// bonus methods near the end of the class.
        /// </summary>
        public DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.ChinaMysteryController ChinaMystery;
        public DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.ChinaShoresController ChinaShores;
        public DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.LionFestivalController LionFestival;
        /// <summary>
        /// LionFestivalProgressive has its own controller, its own index entry and its own response
        /// models. It is never routed through the LionFestival controller.
        /// </summary>
        public DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.LionFestivalProgressiveController LionFestivalProgressive;
        public DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra.MaskedBallNightsController MaskedBallNights;
        public DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.DragonPhoenixController DragonPhoenix;
        public DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra.BullMysteryController BullMystery;
        public DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.MayanChiefController MayanChief;
        public DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.RioDreamsController RioDreams;
        public DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.MagnifyingMagicController MagnifyingMagic;
        public DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra.SolsticeCelebrationController SolsticeCelebration;
        public DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.RichesWithDaikokuController RichesWithDaikoku;
        /// <summary>
        /// RichesDaikokuProgressive is a separate controller from RichesWithDaikoku, with its own
        /// entry in the index, its own metadata model and its own spin result model, in the same
        /// way LionFestivalProgressive stands apart from LionFestival.
        /// </summary>
        public DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.RichesDaikokuProgressiveController RichesDaikokuProgressive;
        public DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra.WildAztecController WildAztec;
        public DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra.FlyingFortuneController FlyingFortune;
        public DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra.OpulentPhoenixController OpulentPhoenix;
        public DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.AdornedPeacockController AdornedPeacock;
        public DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.SparklingNightlifeController SparklingNightlife;

        /// <summary>
        /// Lookup is case-insensitive because the dictionary is built with
        /// StringComparer.OrdinalIgnoreCase. The switch statements in this file compare names
        /// exactly, so "chinamystery" is found here but not there.
        /// </summary>
        public IDictionary<string, GameController> ByGameName { private get; set; }

        /// <summary>
        /// Null or empty names, and names with no entry, both end in an ArgumentException. A
        /// KeyNotFoundException never leaves this method.
        /// </summary>
        public GameController Find(string gameName)
        {

            // The emptiness check runs before the dictionary is touched. A null key in the indexer
            // would raise ArgumentNullException rather than KeyNotFoundException, and that
            // exception would pass straight through the catch below.
            if (string.IsNullOrEmpty(gameName))
            {
                // For a null or empty name the interpolated message shows empty parentheses.
                // nameof keeps ParamName in step with the parameter if it is ever renamed.
                throw new ArgumentException(
                    $"Game name ({gameName}) may not be empty and must match SlotsConfig.GAME_*.",
                    nameof(gameName));
            }
            
            // ByGameName is only set by InitializeDynamicEndpointControllers. If Find is reached
            // before that, the indexer is called on null and throws NullReferenceException, which
            // the catch below does not handle.
            try
            {
                // The indexer throws KeyNotFoundException for an unknown name. The catch below
                // turns it into an ArgumentException.
                return ByGameName[gameName];
            }
            catch (KeyNotFoundException)
            {
                // Logs the name that was not found before throwing, so the bad value shows in the
                // Unity console.
                UnityEngine.Debug.Log(gameName);
                // A new ArgumentException is thrown instead of rethrowing. The
                // KeyNotFoundException is therefore not attached as an inner exception, and the
                // log line above is the only record of the failed key.
                throw new ArgumentException(
                    $"Game name ({gameName}) must match SlotsConfig.GAME_*.", nameof(gameName));
            }
        }
    }

    /// <summary>
    /// Static, so every caller of GetInstance reads the same field. The field is passed by ref to
    /// the generic Manager.GetInstance and is never assigned directly in this class.
    /// </summary>
    private static DotNetMobileServer instance;
    /// <summary>
    /// Returns the single shared instance, using the static field as the cache.
    /// </summary>
    public static DotNetMobileServer GetInstance()
    {
        return Manager.GetInstance <DotNetMobileServer, DotNetMobileServer>(ref instance);
    }

    /// <summary>
    /// Controllers hitting <see cref="Network"/> endpoints mapped to the named /api/index group IDs.
    /// </summary>
    private DorveRo.MyVegas.Mobile.Network.Controllers.AssetManifestController AssetManifest;
    /// <summary>
    /// Only VideoBonus_Collect reads this field. Like every controller here, it is replaced with a
    /// new object each time InitializeDynamicEndpointControllers runs, so loading a second index
    /// swaps in new path objects and does not update the old ones.
    /// </summary>
    private DorveRo.MyVegas.Mobile.Network.Controllers.VideoBonusController VideoBonus;
    /// <summary>
    /// Only Coupon_Redeem reads this field, and it is built from the "Coupon" group of the index.
    /// </summary>
    private DorveRo.MyVegas.Mobile.Network.Controllers.CouponController Coupon;
    /// <summary>
    /// Only Gift_Claim reads this field. The field type is written with its full namespace because
    /// no alias is declared for it at the top of the file.
    /// </summary>
    private DorveRo.MyVegas.Mobile.Network.Controllers.GiftController Gift;
    /// <summary>
    /// DailyBonus handles the wheel spin and its own claim. The chest flow goes through
    /// DailyBonusChest below, so the two claims reach different controllers even though both return
    /// Common.
    /// </summary>
    private DorveRo.MyVegas.Mobile.Network.Controllers.DailyBonusController DailyBonus;
    private DorveRo.MyVegas.Mobile.Network.Controllers.DailyBonusChestController DailyBonusChest;
    /// <summary>
    /// Only HourlyBonus_Collect reads this field. The response also feeds TimedBonusManager, so a
    /// change here affects the bonus timer as well as the caller.
    /// </summary>
    private DorveRo.MyVegas.Mobile.Network.Controllers.HourlyBonusController HourlyBonus;
    /// <summary>
    /// One controller serves bundle and offer lookups, store and Facebook receipt validation, and
    /// the three spin purchase overloads. All of them share the single "Purchase" path from the
    /// index.
    /// </summary>
    private DorveRo.MyVegas.Mobile.Network.Controllers.PurchaseController Purchase;
    /// <summary>
    /// Every Rewards_ method goes through this one controller: listing, property data, details,
    /// purchase, purchased history, partner restrictions and cancellation.
    /// </summary>
    private DorveRo.MyVegas.Mobile.Network.Controllers.RewardsController Rewards;
    /// <summary>
    /// Only ProgressiveGetState reads this field, and its results go into SlotsMetaControllers
    /// rather than to a caller's callback.
    /// </summary>
    private DorveRo.MyVegas.Mobile.Network.Controllers.ProgressiveController Progressives;
    /// <summary>
    /// The three machine controllers and the bingo controller are public fields. Other components
    /// can reach them directly as well as through the wrapper methods, and they are null until
    /// initialization runs.
    /// </summary>
    public DorveRo.MyVegas.Mobile.Network.Controllers.MegaLuckyMachineController MegaLuckyMachine;
    public DorveRo.MyVegas.Mobile.Network.Controllers.BingoController Bingo;
    public DorveRo.ZalvaRia.Mobile.Network.Controllers.MegaLuckyMachine2Controller MegaLuckyMachine2;
    public DorveRo.ZalvaRia.Mobile.Network.Controllers.MegaLuckyMachine3Controller MegaLuckyMachine3;
    /// <summary>
    /// Holds all per-game controllers together with the name lookup. The whole object is replaced
    /// on each initialization, so ByGameName and the fields always come from the same index.
    /// </summary>
    private GamesNetworkControllers Games;
    /// <summary>
    /// Assigned last in InitializeDynamicEndpointControllers, after the games block, and read only
    /// by GetBalances.
    /// </summary>
    private DorveRo.MyVegas.Mobile.Network.Controllers.BalancesController Balances;
    #region Manager.

    /// <summary>
    /// Forwards network delay events to the network manager for as long as this component lives.
    /// Nothing shown removes this handler.
    /// </summary>
    private void Start()
    {
        // The network manager is fetched once here. The delegate added below is bound to that
        // object, so it keeps pointing at this instance even if the singleton were later replaced.
        var network = DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance;
        // Unity calls Start once per component, before its first frame update, so one handler is
        // added per DotNetMobileServer. A second component of this type would add a second handler
        // to the same event.
        EventManager.NetworkDelaySeen += network.OnNetworkDelaySeen;
    }

    #endregion

    #region IDotNetMobileServer

    /// <summary>
    /// Public recovery entry point used after a restart. It rebuilds the session and then checks
    /// that the server still wants to launch the same game variant.
    /// </summary>
    public void RecoverForSlotGameAction(System.Action successCallback, System.Action failureCallback)
    {
        // The cached metadata is read first because its GameToLaunch carries the full variant
        // name, suffix included. The engine game name is used only when this cache is gone.
        IGameModelsMetaData metaData = GameManager.GetInstance().GetMetaData();
        // Both names start empty and are overwritten on either branch. The null check below can
        // only see a null that came from one of the two sources.
        string parentGame = string.Empty;
        string currentGameName = string.Empty;

        // GameToLaunch may carry a suffix after '_'. Only the first part names the endpoint
        // controller. For example, "LionFestival_Bonus" gives the parent "LionFestival", and a
        // name without '_' is kept whole.
        if (metaData != null)
        {
            currentGameName = metaData.GameToLaunch;
            string[] gameNameParts = currentGameName.Split('_');
            // Split never returns an empty array for a non-null string, so index 0 always exists.
            // An empty GameToLaunch gives an empty parent name, which still passes the null check
            // below.
            parentGame = gameNameParts[0];
        }
        else
        {
            // Get parentName if cached metadata is lost due to background restart
            currentGameName = GE2GameManager.GetInstance().GameName;
            // In this branch there is no suffix to strip, so the parent and the current name are
            // the same engine game name.
            parentGame = GE2GameManager.GetInstance().GameName;
        }

        // Only the engine branch can leave a name null. Split never yields null elements, and a
        // null GameToLaunch would already have thrown at the Split call.
        if (parentGame != null && currentGameName != null)
        {
            PSLog.Log($"Recovery in progress: currentGameName[{currentGameName}]");

            // StartUp has to finish before any game request, because the endpoint controllers come
            // from the index it loads.
            Bootstrap.Instance.StartUp(() =>
            {
                // The engine version is looked up by the parent name in the cached game list, so a
                // variant such as LionFestival_Bonus is classified by its parent's entry. This
                // line runs only after StartUp has reported success.
                var version = DorveRo.CacheDataManager.Singleton<CachedDataManager, CachedDataManager>.Instance.GetController<GameListController>().getVersionByGameName(parentGame);
                // Rhythm-engine games skip the metadata round trip. They count as recovered as
                // soon as startup succeeds.
                if(version == GameEngineCommonConfig.GameEngineVersion.UNITY_RHYTHM)
                {
                    successCallback();
                }
                else
                {
                    // Passes allowRecovery false so that a failure of this request does not start
                    // a second recovery from inside the first.
                    Game_GetMetaData(parentGame, metaData =>
                    {
                        // The whole variant name is compared, suffix included. A server that now
                        // launches a different variant of the same parent counts as a failure.
                        if (currentGameName != metaData.GameToLaunch)
                        {
                            PSLog.LogError($"Error during slot game action recovery: new gameToLaunch[{metaData.GameToLaunch}] does not match currentGame[{currentGameName}]");
                            // Both the new and the current name are logged before failure is
                            // reported, so a variant change can be told apart from a request
                            // failure in the log.
                            failureCallback();
                        }
                        else
                        {
                            successCallback();
                        }
                    }, () =>
                    {
                        PSLog.LogError("Error during slot game action recovery: Game_GetMetaData failed");
                        // A failed metadata request and a variant mismatch both end in the same
                        // failureCallback. The caller cannot tell the two apart without reading
                        // the log.
                        failureCallback();
                    }, false);
                }
               
            }, () =>
            {
                PSLog.LogError("Error during slot game action recovery: Startup failed");
                // The startup failure path calls neither Game_GetMetaData nor successCallback, so
                // exactly one of the two callbacks runs for each recovery attempt that reaches
                // StartUp.
                failureCallback();
            }); // don't recover from these calls
        }
        else
        {
            PSLog.LogError("Error during slot game action recovery: GameManager.GetInstance().GetMetaData was NULL");
            // The public overload invokes its callbacks without null checks, so callers must pass
            // both.
            failureCallback();
        }
    }

    /// <summary>
    /// Must run before any other call in this class, because every controller field is null until
    /// it has run.
    /// </summary>
    public void InitializeDynamicEndpointControllers(DorveRo.Network.Models.Index endpointsIndex)
    {
        // Execution continues after this log, so the GetPath calls below still run against the
        // given index.
        if (endpointsIndex == null || endpointsIndex.Paths == null)
        {
            // The error is logged, and the GetPath calls below still run against whatever index
            // was passed in.
            PSLog.LogError("api/index failed to return endpoints.");
        }

        // Each string is the group name handed to GetPath. Renaming a key here changes which index
        // entry the controller is built from, and the controller keeps the path it was constructed
        // with.
        VideoBonus = new VideoBonusController(endpointsIndex.GetPath("VideoBonus"));
        Coupon = new CouponController(endpointsIndex.GetPath("Coupon"));
        Gift = new DorveRo.MyVegas.Mobile.Network.Controllers.GiftController(endpointsIndex.GetPath("Gift"));
        DailyBonus = new DailyBonusController(endpointsIndex.GetPath("DailyBonus"));
        HourlyBonus = new HourlyBonusController(endpointsIndex.GetPath("HourlyBonus"));
        // A single path object serves every purchase call, from bundle lookups to spin receipts.
        Purchase = new PurchaseController(endpointsIndex.GetPath("Purchase"));
        Rewards = new RewardsController(endpointsIndex.GetPath("Rewards"));
        Progressives = new ProgressiveController(endpointsIndex.GetPath("Progressives"));
        // The three machines are built from three separate groups, so each can point at its own
        // endpoint even though they share spin result types.
        MegaLuckyMachine = new MegaLuckyMachineController(endpointsIndex.GetPath("MegaLuckyMachine"));
        Bingo = new DorveRo.MyVegas.Mobile.Network.Controllers.BingoController(endpointsIndex.GetPath("Bingo"));
        MegaLuckyMachine2 = new MegaLuckyMachine2Controller(endpointsIndex.GetPath("MegaLuckyMachine2"));
        MegaLuckyMachine3 = new MegaLuckyMachine3Controller(endpointsIndex.GetPath("MegaLuckyMachine3"));
        // The chest's group is left out of an index that offers no chest; the chest calls then fail.
        DailyBonusChest = new DorveRo.MyVegas.Mobile.Network.Controllers.DailyBonusChestController(endpointsIndex.GetPath("DailyBonusChest"));

        // Game controllers are built through GetGamesPath rather than GetPath. The key for
        // RichesWithDaikoku is "RichesDaikoku", not the field name. In the ByGameName initializer
        // that follows, the comparer is case-insensitive, so adding a key that differs from an
        // existing one only by case, such as "chinaMystery" next to "Chinamystery", would throw
        // ArgumentException while the dictionary is being filled.
        Games = new GamesNetworkControllers()
        {
            ChinaMystery = new DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.ChinaMysteryController(endpointsIndex.GetGamesPath("ChinaMystery")),
            ChinaShores = new DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.ChinaShoresController(endpointsIndex.GetGamesPath("ChinaShores")),
            LionFestival = new DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.LionFestivalController(endpointsIndex.GetGamesPath("LionFestival")),
            LionFestivalProgressive = new DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.LionFestivalProgressiveController(endpointsIndex.GetGamesPath("LionFestivalProgressive")),
            MaskedBallNights = new DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra.MaskedBallNightsController(endpointsIndex.GetGamesPath("MaskedBallNights")),
            DragonPhoenix = new DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.DragonPhoenixController(endpointsIndex.GetGamesPath("DragonPhoenix")),
            BullMystery = new DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra.BullMysteryController(endpointsIndex.GetGamesPath("BullMystery")),
            MayanChief = new DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.MayanChiefController(endpointsIndex.GetGamesPath("MayanChief")),
            RioDreams = new DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.RioDreamsController(endpointsIndex.GetGamesPath("RioDreams")),
            MagnifyingMagic = new DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.MagnifyingMagicController(endpointsIndex.GetGamesPath("MagnifyingMagic")),
            SolsticeCelebration = new DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra.SolsticeCelebrationController(endpointsIndex.GetGamesPath("SolsticeCelebration")),
            RichesWithDaikoku = new DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.RichesWithDaikokuController(endpointsIndex.GetGamesPath("RichesDaikoku")),
            RichesDaikokuProgressive = new DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.RichesDaikokuProgressiveController(endpointsIndex.GetGamesPath("RichesDaikokuProgressive")),
            WildAztec = new DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra.WildAztecController(endpointsIndex.GetGamesPath("WildAztec")),
            FlyingFortune = new DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra.FlyingFortuneController(endpointsIndex.GetGamesPath("FlyingFortune")),
            OpulentPhoenix = new DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra.OpulentPhoenixController(endpointsIndex.GetGamesPath("OpulentPhoenix")),
            AdornedPeacock = new DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.AdornedPeacockController(endpointsIndex.GetGamesPath("AdornedPeacock")),
            SparklingNightlife = new DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra.SparklingNightlifeController(endpointsIndex.GetGamesPath("SparklingNightlife")),
        };
        // Built after the Games object because the values are read from its fields. Reversing the
        // two would store nulls.
        Games.ByGameName = new Dictionary<string, GameController>(StringComparer.OrdinalIgnoreCase)
        {
            {"Chinamystery",  Games.ChinaMystery},
            {"BullMystery",  Games.BullMystery},
            {"DragonPhoenix",  Games.DragonPhoenix},
            {"ChinaShores",  Games.ChinaShores},
            {"LionFestival",  Games.LionFestival},
            {"LionFestivalProgressive",  Games.LionFestivalProgressive},
            {"Maskedballnights", Games.MaskedBallNights},
            {"MayanChief", Games.MayanChief},
            {"RioDreams", Games.RioDreams},
            {"MagnifyingMagic", Games.MagnifyingMagic},
            {"SolsticeCelebration", Games.SolsticeCelebration},
            {"RichesWithDaikoku", Games.RichesWithDaikoku},
            {"RichesDaikokuProgressive", Games.RichesDaikokuProgressive},
            {"WildAztec", Games.WildAztec},
            {"FlyingFortune", Games.FlyingFortune},
            {"OpulentPhoenix", Games.OpulentPhoenix},
            {"AdornedPeacock", Games.AdornedPeacock},
            {"SparklingNightlife", Games.SparklingNightlife},
        };

        // Balances is built after the games block and after ByGameName. Until this line runs,
        // GetBalances has no controller to call.
        Balances = new BalancesController(endpointsIndex.GetPath("Balances"));
    }

    /// <summary>
    /// Overload that takes an error code and tolerates null callbacks. Unlike the public overload,
    /// it restarts the session when no metadata is cached.
    /// </summary>
    private void RecoverForSlotGameAction(int? errorCode, Action successCallback, Action failureCallback)
    {
        // This overload reads only cached metadata and has no engine-name fallback, so a missing
        // cache goes straight to the session restart branch below.
        IGameModelsMetaData metaData = GameManager.GetInstance().GetMetaData();
        if (metaData != null)
        {
            string currentGameName = metaData.GameToLaunch;
            // Same split rule as the public overload: only the text before the first '_' selects
            // the controller.
            string[] gameNameParts = currentGameName.Split('_');
            string parentGame = gameNameParts[0];

            // The log goes out before StartUp begins, so a hang or failure in startup still leaves
            // the variant name in the log.
            PSLog.Log($"Recovery in progress: currentGameName[{currentGameName}]");

            // Unlike the public overload, there is no rhythm-engine shortcut here. Every game goes
            // through Game_GetMetaData after startup, whatever its engine version.
            Bootstrap.Instance.StartUp(() =>
            {
                // The metaData parameter of this lambda hides the cached metadata. The comparison
                // below checks the server's new GameToLaunch against the cached variant kept in
                // currentGameName.
                Game_GetMetaData(parentGame, metaData =>
                {
                    if (currentGameName != metaData.GameToLaunch)
                    {
                        PSLog.LogError($"Error during slot game action recovery: new gameToLaunch[{metaData.GameToLaunch}] does not match currentGame[{currentGameName}]");
                        // Each callback is checked for null before it is called, so callers of
                        // this overload may pass null to ignore one outcome. The public overload
                        // calls its callbacks without this check.
                        if (failureCallback != null)
                        {
                            failureCallback();
                        }
                    }
                    else
                    {
                        if (successCallback != null)
                        {
                            successCallback();
                        }
                    }
                }, () =>
                {
                    PSLog.LogError("Error during slot game action recovery: Game_GetMetaData failed");
                    if (failureCallback != null)
                    {
                        failureCallback();
                    }
                }, false);
            }, () =>
            {
                PSLog.LogError("Error during slot game action recovery: Startup failed");
                if (failureCallback != null)
                {
                    failureCallback();
                }
            }); // don't recover from these calls
        }
        else
        {
            PSLog.LogError("Error during slot game action recovery: GameManager.GetInstance().GetMetaData was NULL");
            // With no cached game to recover, the session is restarted before failure is reported.
            DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.RestartSession();
            // The restart is requested before failureCallback runs, so a caller reacting to the
            // failure does so after the restart has been asked for.
            if (failureCallback != null)
            {
                failureCallback();
            }
        }
    }
    
    /// <summary>
    /// There is no failure callback here. Errors reach only PerformRequest, which gets false, and
    /// the caller's success callback is never invoked.
    /// </summary>
    public void GetBalances(Action<DorveRo.Network.Models.Balances> successCallback)
    {
        // PerformRequest runs as a coroutine. requestHandler builds the call, responseHandler gets
        // the finished transaction, and failureHandler returns a bool back to PerformRequest.
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            requestHandler: () => Balances.GetBalances(),
            responseHandler: transaction =>
            {
                // The 'as' cast yields null if the transaction has another type. The '!' only
                // silences the compiler, so a mismatch throws on .Response.
                var response = (transaction as Transaction<DorveRo.Network.Models.Balances>)!;
                // This runs when PerformRequest calls the response handler, which happens after
                // GetBalances has started the coroutine. The balance is never available when
                // GetBalances returns.
                successCallback(response.Response);
            },
            failureHandler: transaction =>
            {
                // not much we can do here...
                return false;
            })
        );
    }

    /// <summary>
    /// location is nullable and is passed to GetAvailableRewards unchanged. What a null location
    /// means is left to the rewards controller.
    /// </summary>
    public void Rewards_GetAvailable(Vector2? location, Action<IList<IAvailableReward>> successCallback,
        Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Rewards.GetAvailableRewards(location),
            transaction =>
            {
                // The server list has the concrete AvailableReward type, so the cast must name
                // List of AvailableReward and not a list of the interface.
                var response = (transaction as Transaction<List<AvailableReward>>)!;
                // Each element is upcast to the interface so that callers get an IList of the
                // abstract type.
                var rewards = response.Response.Select(x => (IAvailableReward) x).ToList();
                // Select and ToList build a new list, so the caller can change it without touching
                // the transaction. An empty response gives an empty list, and a null Response
                // makes Select throw ArgumentNullException.
                successCallback(rewards);
            },
            transaction =>
            {
                // failureCallback runs before false is returned, so the caller is told of every
                // error here, whatever PerformRequest then does with that false.
                failureCallback();
                return false;
            }));
    }

    /// <summary>
    /// Same shape as Rewards_GetAvailable, but for property data, with the location passed to
    /// GetRewardsProperties.
    /// </summary>
    public void Rewards_GetPropertyData(Vector2? location, Action<IList<IRewardPropertyData>> successCallback,
        Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Rewards.GetRewardsProperties(location),
            transaction =>
            {
                var response = (transaction as Transaction<List<RewardPropertyData>>)!;
                // Each concrete RewardPropertyData is upcast to IRewardPropertyData. The list is
                // not filtered or reordered, so the server's order is kept.
                var rewards = response.Response.Select(x => (IRewardPropertyData) x).ToList();
                successCallback(rewards);
            },
            transaction =>
            {
                failureCallback();
                return false;
            }));
    }

    /// <summary>
    /// rewardId goes straight to GetAvailableRewardDetails. This method does not check it against
    /// the list returned by Rewards_GetAvailable.
    /// </summary>
    public void Rewards_GetDetailsForReward(int rewardId, Action<IAvailableRewardDetails> successCallback,
        Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Rewards.GetAvailableRewardDetails(rewardId),
            transaction =>
            {
                var response = (transaction as Transaction<AvailableRewardDetails>)!;
                // A single object comes back, so no list conversion is needed. The concrete
                // AvailableRewardDetails is passed where the interface is expected.
                successCallback(response.Response);
            },
            transaction =>
            {
                failureCallback();
                return false;
            }));
    }

    /// <summary>
    /// The reward id and the player's name and email are forwarded together. The caller's failure
    /// function decides the bool that goes back to PerformRequest.
    /// </summary>
    public void Rewards_PurchaseReward(int rewardId, string firstName, string lastName, string email,
        Action<IPurchasedReward> successCallback, Func<RewardPurchaseErrorResponse, bool> failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Rewards.PurchaseReward(rewardId, firstName, lastName, email),
            transaction =>
            {
                // The ! applies to the cast result before .Response is read, so a transaction of
                // another type fails with NullReferenceException on that access.
                var response = (transaction as Transaction<PurchasedReward>)!.Response;
                successCallback(response);
            },
            transaction =>
            {
                // A default error object is used when the body is not JSON, so failureCallback
                // never receives null.
                RewardPurchaseErrorResponse errorResponse = new RewardPurchaseErrorResponse();
                // IsResponseJson is checked first, so GetResponse is tried only on a JSON body. A
                // body such as an HTML error page keeps the default object.
                if (transaction.IsResponseJson())
                {
                    errorResponse = transaction.GetResponse<RewardPurchaseErrorResponse>();
                }

                // The caller's bool becomes the value returned to PerformRequest.
                return failureCallback(errorResponse);
            }));
    }
    
    /// <summary>
    /// There are no arguments beyond the callbacks, so the request covers whatever the session
    /// identifies as the current player.
    /// </summary>
    public void Rewards_GetPurchasedRewards(Action<IList<IPurchasedReward>> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Rewards.GetPurchasedRewards(),
            transaction =>
            {
                var response = (transaction as Transaction<List<PurchasedReward>>)!;
                // Purchased rewards come back as concrete PurchasedReward items and are upcast the
                // same way as the available list.
                var rewards = response.Response.Select(x => (IPurchasedReward) x).ToList();
                successCallback(rewards);
            },
            transaction =>
            {
                failureCallback();
                return false;
            }));
    }

    /// <summary>
    /// Restrictions arrive as concrete RewardRestriction items. The caller receives them through
    /// their base class RewardRestrictionBase.
    /// </summary>
    public void Rewards_GetRewardPartnerRestrictions(Action<IList<RewardRestrictionBase>> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Rewards.GetRestrictions(),
            transaction =>
            {
                var response = (transaction as Transaction<List<RewardRestriction>>)!;
                // The upcast is a plain reference conversion. The list keeps the server's order
                // and length, and an empty list stays empty.
                var rewards = response.Response.Select(x => (RewardRestrictionBase) x).ToList();
                successCallback(rewards);
            },
            transaction =>
            {
                failureCallback();
                return false;
            }));
    }

    /// <summary>
    /// The refund reaches the caller as a decimal, while the failure side receives only one flag
    /// from the error body.
    /// </summary>
    public void Rewards_CancelReward(int transactionId, Action<decimal> successCallback, Action<bool> failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Rewards.CancelRewardTransaction(transactionId),
            transaction =>
            {
                var response = (transaction as Transaction<object>)!;
                // The raw value is logged before parsing, so a body that parses to 0 can still be
                // traced. A null Response would throw at this ToString call before any parsing.
                PSLog.Log("Reward cancel refund parsed value = " + response.Response.ToString(), false);
                decimal outResult;
                // The refund comes back as an untyped object and is parsed through its string form
                // using the current culture. For example, "12.5" gives 12.5, and a non-numeric
                // body gives 0.
                decimal result = decimal.TryParse(response.Response.ToString(), out outResult) ? outResult : 0;
                // The fallback of 0 means a refund of zero and an unparseable body look the same
                // to the caller. Only the log line above tells them apart.
                successCallback(result);
            },
            transaction =>
            {
                RewardPurchaseErrorResponse errorResponse = new RewardPurchaseErrorResponse();
                if (transaction.IsResponseJson())
                {
                    errorResponse = transaction.GetResponse<RewardPurchaseErrorResponse>();
                }

                // The caller is told whether the player limit was hit. Only that case returns true
                // to PerformRequest.
                failureCallback(errorResponse.PlayerLimitReached);
                // failureCallback runs on every error, before the limit check. Only the bool
                // returned to PerformRequest depends on the flag.
                if (errorResponse.PlayerLimitReached)
                {
                    return true;
                }

                return false;
            }));
    }

    /// <summary>
    /// Errors hand the caller the status code and the transport error string and always return
    /// false. Unlike receipt validation, no status code is treated differently.
    /// </summary>
    public void IAP_GetPurchasableProducts(IapProduct.PurchaseBundlesType bundlesType,
        Action<StoreBundles> successCallback, Action<int?, string> failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Purchase.GetBundles(IapProduct.PurchaseBundlesType.Normal),
            transaction =>
            {
                var response = (transaction as Transaction<StoreBundles>)!;
                // StoreBundles is passed through unwrapped, unlike receipt results, which are
                // wrapped in IAPValidationResult.
                successCallback(response.Response);
            },
            transaction =>
            {
                failureCallback(transaction.ErrorCode, transaction.ErrorString);
                return false;
            }));
    }

    /// <summary>
    /// Same error handling as IAP_GetPurchasableProducts. The success value is the OfferBundles
    /// model from GetOffer.
    /// </summary>
    public void IAP_GetPurchasableOffer(Action<OfferBundles> successCallback, Action<int?, string> failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Purchase.GetOffer(),
            transaction =>
            {
                var response = (transaction as Transaction<OfferBundles>)!;
                successCallback(response.Response);
            },
            transaction =>
            {
                failureCallback(transaction.ErrorCode, transaction.ErrorString);
                return false;
            }));
    }

    /// <summary>
    /// purchaseRequest is any IJsonSerializable, so the caller chooses the store-specific receipt
    /// shape. PostPurchase receives it unchanged.
    /// </summary>
    public void IAP_ValidatePurchaseReceipt(IJsonSerializable purchaseRequest, Action<IAPValidationResult> successCallback,
        Action<int?, string> failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Purchase.PostPurchase(purchaseRequest),
            transaction =>
            {
                // The PurchaseResponse is wrapped in an IAPValidationResult before it reaches the
                // caller, so callers never handle the raw response model.
                var result = new IAPValidationResult((transaction as Transaction<DorveRo.MyVegas.Mobile.Network.Models.PurchaseResponse>)!.Response);
                successCallback(result);
            },
            transaction =>
            {
                // The raw body is passed on so the caller can show the server's text. It is not
                // the transport error string.
                var errorResponse = transaction.GetResponseBodyString();
                // ErrorCode is nullable. A null code is not equal to 401, so a failure without a
                // status also returns true, the same as other codes.
                failureCallback(transaction.ErrorCode, errorResponse);
                // A 401 returns false. Every other error code returns true.
                return transaction.ErrorCode != 401;
            }));
    }

    /// <summary>
    /// Facebook receipts are posted as a plain string through another PostPurchase overload.
    /// Success and error handling match IAP_ValidatePurchaseReceipt, including the special case for
    /// 401.
    /// </summary>
    public void IAP_ValidateFacebookPurchaseReceipt(string facebookReceipt, Action<IAPValidationResult> successCallback, Action<int?, string> failureCallback)
    {
        // The Trace calls write to whatever System.Diagnostics listeners are configured, and they
        // do not change the request or its outcome.
        Trace.TraceInformation("IAP_ValidateFacebookPurchaseReceipt!");
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () =>
            {
                Trace.TraceInformation("Bing");
                return Purchase.PostPurchase(facebookReceipt);
            },
            transaction =>
            {
                Trace.TraceInformation("Boop");
                var result = new IAPValidationResult((transaction as Transaction<DorveRo.MyVegas.Mobile.Network.Models.PurchaseResponse>)!.Response);
                successCallback(result);
            },
            transaction =>
            {
                Trace.TraceInformation("Beep");
                var errorResponse = transaction.GetResponseBodyString();
                failureCallback(transaction.ErrorCode, errorResponse);
                // As in IAP_ValidatePurchaseReceipt, the caller receives the raw body, and the
                // bool depends only on whether the code is 401.
                return transaction.ErrorCode != 401;
            }));
    }

    public void IAP_ValidatePurchaseSpinReceipt(Action<DorveRo.MyVegas.Mobile.Network.Models.PurchasePackageSpin> successCallback,
        Action<int?, string> failureCallback)
    {
    }

    /// <summary>
    /// One overload per store receipt type. All three post to the same spin purchase endpoint and
    /// treat a 401 alike.
    /// </summary>
    public void IAP_ValidatePurchaseSpinReceipt(PurchaseSpinRequestApple purchaseRequest,
        Action<DorveRo.MyVegas.Mobile.Network.Models.PurchasePackageSpin> successCallback, Action<int?, string> failureCallback)
    {
        // All three store-specific overloads post to PostSpinPurchase. Overload resolution picks
        // the one matching the request's static type, so a caller holding the base type would not
        // reach any of them.
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Purchase.PostSpinPurchase(purchaseRequest),
            transaction =>
            {
                successCallback((transaction as Transaction<DorveRo.MyVegas.Mobile.Network.Models.PurchasePackageSpin>)!.Response);
            },
            transaction =>
            {
                // Unlike IAP_ValidatePurchaseReceipt, spin purchase failures pass ErrorString and
                // not the response body.
                failureCallback(transaction.ErrorCode, transaction.ErrorString);
                return transaction.ErrorCode != 401;
            }));
    }

    public void IAP_ValidatePurchaseSpinReceipt(PurchaseSpinRequestGoogle purchaseRequest,
        Action<DorveRo.MyVegas.Mobile.Network.Models.PurchasePackageSpin> successCallback, Action<int?, string> failureCallback)
    {
        // The Google receipt takes the same path as the Apple one. Only the request type passed to
        // PostSpinPurchase differs.
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Purchase.PostSpinPurchase(purchaseRequest),
            transaction =>
            {
                successCallback((transaction as Transaction<DorveRo.MyVegas.Mobile.Network.Models.PurchasePackageSpin>)!.Response);
            },
            transaction =>
            {
                failureCallback(transaction.ErrorCode, transaction.ErrorString);
                return transaction.ErrorCode != 401;
            }));
    }

    public void IAP_ValidatePurchaseSpinReceipt(PurchaseSpinRequestAmazon purchaseRequest,
        Action<DorveRo.MyVegas.Mobile.Network.Models.PurchasePackageSpin> successCallback, Action<int?, string> failureCallback)
    {
        // The Amazon receipt takes the same path again, with the same cast to PurchasePackageSpin
        // on success.
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Purchase.PostSpinPurchase(purchaseRequest),
            transaction =>
            {
                successCallback((transaction as Transaction<DorveRo.MyVegas.Mobile.Network.Models.PurchasePackageSpin>)!.Response);
            },
            transaction =>
            {
                failureCallback(transaction.ErrorCode, transaction.ErrorString);
                return transaction.ErrorCode != 401;
            }));
    }

    public void DailyBonusChest_Activate(Action<IDailyBonusChest> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => DailyBonusChest.Activate(),
            transaction =>
            {
                // This is a direct cast. A transaction of another type throws InvalidCastException
                // here, where the as-casts in other methods give a NullReferenceException.
                successCallback(((Transaction<DorveRo.MyVegas.Mobile.Network.Models.DailyBonusChest>) transaction).Response);
            },
            transaction =>
            {
                // Same 403-only failure rule as DailyBonus_Spin.
                if (transaction.ErrorCode == 403)
                {
                    failureCallback();
                    return true;
                }

                return false;
            }));
    }

    /// <summary>
    /// The result is the generic Common model. There is no failure callback, so errors return false
    /// and the caller hears nothing.
    /// </summary>
    public void DailyBonusChest_Claim(Action<Common> successCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => DailyBonusChest.ClaimResult(),
            transaction =>
            {
                var response = (transaction as Transaction<Common>)!;
                // The claim goes through DailyBonusChest.ClaimResult and not
                // DailyBonus.ClaimResult, even though both hand back Common.
                successCallback(response.Response);
            },
            transaction =>
            {
                return false;
            }));
    }

    /// <summary>
    /// The bonus timer is updated before the caller's callback, so that callback already sees the
    /// new collect time in TimedBonusManager.
    /// </summary>
    public void HourlyBonus_Collect(Action<HourlyBonusCollectResponse> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            requestHandler: () => HourlyBonus.Collect(),
            responseHandler: transaction =>
            {
                var response = (transaction as Transaction<HourlyBonusCollectResponse>)!.Response;
                // The next collect time is stored in UTC, so the timer does not shift with the
                // device's time zone.
                TimedBonusManager.GetInstance().SetHourlyBonus(response.NextHourlyBonusCollectAt.ToUniversalTime());
                successCallback(response);
            },
            failureHandler: transaction =>
            {
                // Every error notifies the caller and returns false. The timer is left untouched,
                // because SetHourlyBonus runs only on success.
                failureCallback();
                return false;
            })
            
        );
    }

    /// <summary>
    /// The coupon string is posted as given, with no trimming or empty check here.
    /// </summary>
    public void Coupon_Redeem(string coupon, Action<CouponRedemption> successCallback, Func<CouponRedemptionErrorResponse, bool> failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Coupon.PostCouponRedemption(coupon),
            transaction => { successCallback(((Transaction<CouponRedemption>) transaction).Response); },
            transaction =>
            {
                // The body is parsed for error details only when it is JSON and the code is not
                // 401. Otherwise false is returned and the caller's handler is not called.
                if (transaction.IsResponseJson() && transaction.ErrorCode != 401)
                {
                    CouponRedemptionErrorResponse errorResponse = transaction.GetResponse<CouponRedemptionErrorResponse>();
                    // The caller's bool is returned unchanged, so the caller's own handler decides
                    // what PerformRequest is told.
                    return failureCallback(errorResponse);
                }

                // A 401 ends here even when its body is JSON, so callers never see an error object
                // for that code.
                return false;
            }));
    }

    /// <summary>
    /// Collects a friend's gift: its chips are paid in on the server; a gift gone (collected, or
    /// made by no purchase) answers 403, handed to the failure callback.
    /// </summary>
    public void Gift_Claim(GiftingDataInfo gift, Action<DorveRo.Network.Models.Balances> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Gift.Claim(gift),
            transaction => { successCallback(((Transaction<DorveRo.Network.Models.Balances>) transaction).Response); },
            transaction =>
            {
                if (transaction.ErrorCode == 403)
                {
                    // The failure callback takes no arguments, so callers cannot tell a gift that
                    // was already collected from any other 403.
                    failureCallback();
                    return true;
                }

                // Any status other than 403 returns false without telling the caller.
                return false;
            }));
    }

    public void VideoBonus_Collect(Action<DorveRo.Network.Models.Balances> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => VideoBonus.PostVideoBonus(),
            transaction =>
            {
                DorveRo.MyVegas.Mobile.Network.Models.RecurringBonusResult result = ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.RecurringBonusResult>) transaction).Response;
                // NextCollectAt is passed as received, with no ToUniversalTime call, unlike
                // HourlyBonus_Collect.
                TimedBonusManager.GetInstance().SetVideoAdBonus(result.NextCollectAt);
                // Only the Balances part of RecurringBonusResult reaches the caller. The timer
                // value is used up by the call above.
                successCallback(result.Balances);
            },
            transaction =>
            {
                // explicitly fail a collect
                failureCallback();
                return false;
            }));
    }

    public void DailyBonus_Spin(Action<DorveRo.MyVegas.Mobile.Network.Models.DailyBonus> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => DailyBonus.SpinWheel(),
            transaction =>
            {
                // A null callback is only logged. The call on the next line still runs and throws.
                if(successCallback == null)
                    PSLog.LogError("NULL Callback!!:");

                // A direct cast, so a response of another type throws InvalidCastException before
                // the callback runs.
                successCallback(((Transaction<DorveRo.MyVegas.Mobile.Network.Models.DailyBonus>) transaction).Response);
            },
            transaction =>
            {
                // Only a 403 reaches failureCallback and returns true. Other errors return false
                // with no caller notification.
                if (transaction.ErrorCode == 403)
                {
                    failureCallback();
                    return true;
                }

                return false;
            }));
    }
    
    public void DailyBonus_Claim(Action<Common> successCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => DailyBonus.ClaimResult(),
            transaction =>
            {
                var response = (transaction as Transaction<Common>)!;
                // The daily bonus claim goes through DailyBonus.ClaimResult and returns the same
                // Common model as the chest claim.
                successCallback(response.Response);
            },
            transaction =>
            {
                // No failure callback exists for this call. Errors return false and the caller
                // hears nothing.
                return false;
            }));
    }

    /// <summary>
    /// premiumSpent is passed to Spin as given. No range check happens here, so zero or negative
    /// values reach the controller.
    /// </summary>
    public void MegaLuckyMachine_Spin(int premiumSpent, Action<IMegaLuckyMachineSpinResult> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => MegaLuckyMachine.Spin(premiumSpent),
            transaction =>
            {
                if(successCallback == null)
                    PSLog.LogError("NULL Callback!!:");
                    
                // The concrete MegaLuckyMachineSpinResult is passed where
                // IMegaLuckyMachineSpinResult is expected.
                successCallback(((Transaction<DorveRo.MyVegas.Mobile.Network.Models.MegaLuckyMachineSpinResult>) transaction).Response);
            },
            transaction =>
            {
                // Same 403-only failure rule as DailyBonus_Spin.
                if (transaction.ErrorCode == 403)
                {
                    failureCallback();
                    return true;
                }

                return false;
            }));
    }
    
    public void MegaLuckyMachine_GetState(Action<IMegaLuckyMachineState> successCallback, Action failureCallback)
    {
        // GetState takes no arguments, so the state returned is whatever the server holds for the
        // current session.
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => MegaLuckyMachine.GetState(),
            transaction =>
            {
                if(successCallback == null)
                    PSLog.LogError("NULL Callback!!:");
                    
                successCallback(((Transaction<DorveRo.MyVegas.Mobile.Network.Models.MegaLuckyMachineState>) transaction).Response);
            },
            transaction =>
            {
                if (transaction.ErrorCode == 403)
                {
                    failureCallback();
                    return true;
                }

                return false;
            }));
    }
    
    /// <summary>
    /// Bingo state uses the DorveRo.Network model namespace, unlike the machine states.
    /// </summary>
    public void Bingo_GetState(Action<DorveRo.Network.IBingoState> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Bingo.GetState(),
            transaction =>
            {
                if(successCallback == null)
                    PSLog.LogError("NULL Callback!!:");
                    
                // The response is cast to the concrete BingoState and passed on as the IBingoState
                // interface.
                successCallback(((Transaction<DorveRo.Network.Models.BingoState>) transaction).Response);
            },
            transaction =>
            {
                if (transaction.ErrorCode == 403)
                {
                    failureCallback();
                    return true;
                }

                return false;
            }));
    }
    
    /// <summary>
    /// Play answers with the same BingoState type as Bingo_GetState, so both use one success
    /// callback type.
    /// </summary>
    public void Bingo_Play(Action<DorveRo.Network.IBingoState> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Bingo.Play(),
            transaction =>
            {
                if(successCallback == null)
                    PSLog.LogError("NULL Callback!!:");
                    
                // After a play the caller receives the full new state, not a separate play result.
                successCallback(((Transaction<DorveRo.Network.Models.BingoState>) transaction).Response);
            },
            transaction =>
            {
                if (transaction.ErrorCode == 403)
                {
                    failureCallback();
                    return true;
                }

                return false;
            }));
    }
    
    /// <summary>
    /// The second machine's spin results are cast to the first machine's MegaLuckyMachineSpinResult
    /// type. Only the state types differ between machines.
    /// </summary>
    public void MegaLuckyMachine2_Spin(int premiumSpent, Action<IMegaLuckyMachineSpinResult> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => MegaLuckyMachine2.Spin(premiumSpent),
            transaction =>
            {
                if(successCallback == null)
                    PSLog.LogError("NULL Callback!!:");
                    
                // The second machine's controller is reached through the public MegaLuckyMachine2
                // field, and its result type is shared with the first machine.
                successCallback(((Transaction<DorveRo.MyVegas.Mobile.Network.Models.MegaLuckyMachineSpinResult>) transaction).Response);
            },
            transaction =>
            {
                if (transaction.ErrorCode == 403)
                {
                    failureCallback();
                    return true;
                }

                return false;
            }));
    }
    
    public void MegaLuckyMachine2_GetState(Action<IMegaLuckyMachineState> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => MegaLuckyMachine2.GetState(),
            transaction =>
            {
                if(successCallback == null)
                    PSLog.LogError("NULL Callback!!:");
                // The response type is MegaLuckyMachine2State, not the MegaLuckyMachineState used
                // by the first machine.
                successCallback(((Transaction<DorveRo.ZalvaRia.Mobile.Network.Models.MegaLuckyMachine2State>) transaction).Response);
            },
            transaction =>
            {
                if (transaction.ErrorCode == 403)
                {
                    failureCallback();
                    return true;
                }

                return false;
            }));
    }

    /// <summary>
    /// The third machine follows the same pattern: the first machine's shared spin result type and
    /// its own state type.
    /// </summary>
    public void MegaLuckyMachine3_Spin(int premiumSpent, Action<IMegaLuckyMachineSpinResult> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => MegaLuckyMachine3.Spin(premiumSpent),
            transaction =>
            {
                if(successCallback == null)
                    PSLog.LogError("NULL Callback!!:");
                    
                successCallback(((Transaction<DorveRo.MyVegas.Mobile.Network.Models.MegaLuckyMachineSpinResult>) transaction).Response);
            },
            transaction =>
            {
                if (transaction.ErrorCode == 403)
                {
                    failureCallback();
                    return true;
                }

                return false;
            }));
    }
    
    public void MegaLuckyMachine3_GetState(Action<IMegaLuckyMachineState> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => MegaLuckyMachine3.GetState(),
            transaction =>
            {
                if(successCallback == null)
                    PSLog.LogError("NULL Callback!!:");

                // The state type here is MegaLuckyMachine3State, the third machine's own model,
                // and it is passed on as IMegaLuckyMachineState.
                successCallback(((Transaction<DorveRo.ZalvaRia.Mobile.Network.Models.MegaLuckyMachine3State>) transaction).Response);
            },
            transaction =>
            {
                if (transaction.ErrorCode == 403)
                {
                    failureCallback();
                    return true;
                }

                return false;
            }));
    }

    /// <summary>
    /// The request switch and the response switch must map each name to the same game. The response
    /// cast assumes the transaction type of the controller chosen in the request. Names are matched
    /// exactly and case-sensitively.
    /// </summary>
    public void Game_GetMetaData(string gameName, Action<IGameModelsMetaData> successCallback, Action failureCallback, bool allowRecovery = true)
    {
        StartCoroutine(
            DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
                () =>
                {
                    // Two spellings share one case, so "Chinamystery" and "ChinaMystery" reach the
                    // same controller. Any other casing falls to default.
                    switch (gameName)
                    {
                        case "Chinamystery":
                        case "ChinaMystery":
                            return Games.ChinaMystery.GetMetaData();
                        case "ChinaShores":
                            return Games.ChinaShores.GetMetaData();
                        case "LionFestival":
                            return Games.LionFestival.GetMetaData();
                        case "LionFestivalProgressive":
                            return Games.LionFestivalProgressive.GetMetaData();
                        // "Maskedballnights" and "MaskedBallNights" both reach one controller here
                        // and in the response switch below.
                        case "Maskedballnights":
                        case "MaskedBallNights":
                            return Games.MaskedBallNights.GetMetaData();
                        case "DragonPhoenix":
                            return Games.DragonPhoenix.GetMetaData();
                        case "BullMystery":
                            return Games.BullMystery.GetMetaData();
                        case "MayanChief":
                            return Games.MayanChief.GetMetaData();
                        case "RioDreams":
                            return Games.RioDreams.GetMetaData();
                        case "MagnifyingMagic":
                            return Games.MagnifyingMagic.GetMetaData();
                        case "SolsticeCelebration":
                            return Games.SolsticeCelebration.GetMetaData();
                        case "RichesWithDaikoku":
                            return Games.RichesWithDaikoku.GetMetaData();
                        case "RichesDaikokuProgressive":
                            return Games.RichesDaikokuProgressive.GetMetaData();
                        case "WildAztec":
                            return Games.WildAztec.GetMetaData();
                        case "FlyingFortune":
                            return Games.FlyingFortune.GetMetaData();
                        case "OpulentPhoenix":
                            return Games.OpulentPhoenix.GetMetaData();
                        case "AdornedPeacock":
                            return Games.AdornedPeacock.GetMetaData();
                        case "SparklingNightlife":
                            return Games.SparklingNightlife.GetMetaData();
                        default:
                            PSLog.LogError(this, $"Attempt to call Game_GetMetaData with unknown gameName[{gameName}]");
                            // An unknown name yields a null request. What PerformRequest does with
                            // null is decided there.
                            return null;
                    }
                },
                transaction =>
                {
                    // This switch runs only on success. Its cases must cover every name the
                    // request switch accepts, or the success callback is skipped without a failure
                    // report.
                    switch (gameName)
                    {
                        case "Chinamystery":
                        case "ChinaMystery":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryGameModels.MetaData>)
                                    transaction).Response);
                            break;
                        case "ChinaShores":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresGameModels.MetaData>)
                                    transaction).Response);
                            break;
                        case "LionFestival":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalGameModels.MetaData>)
                                    transaction).Response);
                            break;
                        case "LionFestivalProgressive":
                            successCallback(
                                ((Transaction<
                                        DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveGameModels
                                            .MetaData>)
                                    transaction).Response);
                            break;
                        case "Maskedballnights":
                        case "MaskedBallNights":
                            successCallback(
                                ((Transaction<DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.MaskedBallNightsGameModels.MetaData
                                    >)
                                    transaction).Response);
                            break;
                        case "BullMystery":
                            successCallback(
                                ((Transaction<DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysteryGameModels.MetaData>)
                                    transaction).Response);
                            break;
                        case "DragonPhoenix":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixGameModels.MetaData>)
                                    transaction).Response);
                            break;
                        case "MayanChief":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefGameModels.MetaData>)
                                    transaction).Response);
                            break;
                        case "RioDreams":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsGameModels.MetaData>)
                                    transaction).Response);
                            break;
                        case "MagnifyingMagic":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MagnifyingMagicGameModels.MetaData>)
                                    transaction).Response);
                            break;
                        case "SolsticeCelebration":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationGameModels.MetaData>)
                                    transaction).Response);
                            break;
                        case "RichesWithDaikoku":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuGameModels.MetaData>)
                                    transaction).Response);
                            break;
                        case "RichesDaikokuProgressive":
                            successCallback(
                                ((Transaction<DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveGameModels
                                    .MetaData>)
                                    transaction).Response);
                            break;
                        case "WildAztec":
                            successCallback(
                                ((Transaction<DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.WildAztecGameModels.MetaData>)
                                    transaction).Response);
                            break;
                        case "FlyingFortune":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.FlyingFortuneGameModels.MetaData>)
                                    transaction).Response);
                            break;
                        case "OpulentPhoenix":
                            successCallback(
                                ((Transaction<DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixGameModels.MetaData>)
                                    transaction).Response);
                            break;
                        case "AdornedPeacock":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockGameModels.MetaData>)
                                    transaction).Response);
                            break;
                        case "SparklingNightlife":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeGameModels.MetaData>)
                                    transaction).Response);
                            break; 
                        default:
                            // An unknown name here ends with no success or failure callback.
                            PSLog.LogError(gameName + " Not configured for GameModels");
                            break;
                    }
                },
                transaction =>
                {
                    // failureCallback runs on every error and false is returned. allowRecovery is
                    // the last argument to PerformRequest, and the recovery methods pass false.
                    failureCallback();
                    return false;
                }, allowRecovery)
        );
    }

    #region Slots Controllers
    
    /// <summary>
    /// The payline count sent is fixed per game, not taken from numPaylines. For example,
    /// DragonPhoenix sends 40, MagnifyingMagic sends 50, and the rest send 30. wagerPerLine is
    /// forwarded unchanged.
    /// </summary>
    public void Slots_Spin(string gameName, long wagerPerLine, int numPaylines, Action<DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult> successCallback, Action failureCallback, string gameID = "")
    {
        StartCoroutine(
            DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
                () =>
                {
                    // Cases match exact strings. This switch lists only the spellings
                    // "Chinamystery" and "Maskedballnights" for those two games, so the
                    // capitalised forms accepted by Game_GetMetaData fall to default here.
                    switch (gameName)
                    {
                        case "Chinamystery":
                            // Changing one of these constants changes what the server computes the
                            // wager over. For example, 30 lines at a wager of 100 per line gives
                            // 3000 if the server multiplies them.
                            return Games.ChinaMystery.SpinReel(30, wagerPerLine);
                        case "ChinaShores":
                            return Games.ChinaShores.SpinReel(30, wagerPerLine);
                        case "LionFestival":
                            return Games.LionFestival.SpinReel(30, wagerPerLine);
                        case "LionFestivalProgressive":
                            return Games.LionFestivalProgressive.SpinReel(30, wagerPerLine);
                        case "Maskedballnights":
                            return Games.MaskedBallNights.SpinReel(30, wagerPerLine);
                        case "BullMystery":
                            return Games.BullMystery.SpinReel(30, wagerPerLine);
                        case "DragonPhoenix":
                            // DragonPhoenix sends 40 lines. With wagerPerLine 25, that gives 1000
                            // if the server multiplies the two.
                            return Games.DragonPhoenix.SpinReel(40, wagerPerLine);
                        case "MayanChief":
                            return Games.MayanChief.SpinReel(30, wagerPerLine);
                        case "RioDreams":
                            return Games.RioDreams.SpinReel(30, wagerPerLine);
                        case "SolsticeCelebration":
                            return Games.SolsticeCelebration.SpinReel(30, wagerPerLine);
                        case "RichesWithDaikoku":
                            return Games.RichesWithDaikoku.SpinReel(30, wagerPerLine);
                        case "RichesDaikokuProgressive":
                            return Games.RichesDaikokuProgressive.SpinReel(30, wagerPerLine);
                        case "MagnifyingMagic":
                            // MagnifyingMagic sends 50 lines for a paid spin, which is the highest
                            // count in this switch.
                            return Games.MagnifyingMagic.SpinReel(50, wagerPerLine);
                        case "WildAztec":
                            return Games.WildAztec.SpinReel(30, wagerPerLine);                        
                        case "FlyingFortune":
                            return Games.FlyingFortune.SpinReel(30, wagerPerLine);
                        case "OpulentPhoenix":
                            return Games.OpulentPhoenix.SpinReel(30, wagerPerLine);
                        case "AdornedPeacock":
                            return Games.AdornedPeacock.SpinReel(30, wagerPerLine);
                        case "SparklingNightlife":
                            return Games.SparklingNightlife.SpinReel(30, wagerPerLine);
                        default:
                            PSLog.LogError(gameName + " Not configured for slot spin");
                            // break leads to the return null below, so an unknown name gives
                            // PerformRequest a null request, as in Game_GetMetaData.
                            break;
                    }
                    return null;
                },
                transaction =>
                {
                    // The response switch must name each game's own SpinResult model, since each
                    // controller's transaction carries that model. A case here with no request
                    // case is never reached with a real response.
                    switch (gameName)
                    {
                        case "Chinamystery":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysterySlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "ChinaShores":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "LionFestival":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "LionFestivalProgressive":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "Maskedballnights":
                            successCallback(
                                ((Transaction<DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.MaskedBallNightsSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "BullMystery":
                            successCallback(
                                ((Transaction<DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "DragonPhoenix":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "MayanChief":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "RioDreams":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "MagnifyingMagic":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MagnifyingMagicSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "SolsticeCelebration":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "RichesWithDaikoku":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "RichesDaikokuProgressive":
                            successCallback(
                                ((Transaction<
                                        DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "WildAztec":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.WildAztecSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "FlyingFortune":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.FlyingFortuneSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "OpulentPhoenix":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "AdornedPeacock":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        case "SparklingNightlife":
                            successCallback(
                                ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeSlotsModels.SpinResult>)
                                    transaction).Response);
                            break;
                        // An unknown name here logs and skips successCallback, so the caller
                        // receives neither callback.
                        default:
                            PSLog.LogError(gameName + " Not configured for slot models");
                            break;
                    }

                    // The VIP display refresh runs after every successful response, including
                    // names that fall to the default case.
                    EventManager.OnUpdateVipDisplay();
                },
                transaction =>
                {
                    // Failures report to the caller and return false. The VIP display refresh does
                    // not run on this path.
                    failureCallback();
                    return false;
                })
        );
    }

    /// <summary>
    /// Free-spin line counts differ from the paid-spin ones. MaskedBallNights sends 20 and
    /// MagnifyingMagic sends 30 here.
    /// </summary>
    public void Slots_FreeSpin(
        string gameName,
        long wagerPerLine,
        int freeSpinsRemaining,
        int[] freeSpinTotals,
        Action<ISpinResult> successCallback,
        Action failureCallback,
        string gameID = "")
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () =>
            {
                // Each name needs a case here and a matching case in the response switch. A name
                // present only below yields a null request.
                switch (gameName)
                {
                    case "Chinamystery":
                        // freeSpinsRemaining and freeSpinTotals go to each FreeSpin unchanged.
                        // This method does not copy the array, so the controller receives the
                        // caller's own array.
                        return Games.ChinaMystery.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "ChinaShores":
                        return Games.ChinaShores.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "LionFestival":
                        return Games.LionFestival.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "LionFestivalProgressive":
                        return Games.LionFestivalProgressive.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "Maskedballnights":
                        // Maskedballnights sends 20 lines here, while Slots_Spin sends 30 for the
                        // same game.
                        return Games.MaskedBallNights.FreeSpin(20, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "BullMystery":
                        return Games.BullMystery.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "MayanChief":
                        return Games.MayanChief.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "RioDreams":
                        return Games.RioDreams.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "MagnifyingMagic":
                        return Games.MagnifyingMagic.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "SolsticeCelebration":
                        return Games.SolsticeCelebration.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "RichesWithDaikoku":
                        return Games.RichesWithDaikoku.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "RichesDaikokuProgressive":
                        return Games.RichesDaikokuProgressive.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "WildAztec":
                        return Games.WildAztec.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "FlyingFortune":
                        return Games.FlyingFortune.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "OpulentPhoenix":
                        return Games.OpulentPhoenix.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "AdornedPeacock":
                        return Games.AdornedPeacock.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    case "SparklingNightlife":
                        return Games.SparklingNightlife.FreeSpin(30, wagerPerLine, freeSpinsRemaining, freeSpinTotals);
                    default:
                        PSLog.LogError(this, $"Attempt to call Slots_FreeSpin with unknown gameName[{gameName}]");
                        // Returning null from the request builder hands PerformRequest a null
                        // request for an unknown name, the same as the other slot switches.
                        return null;
                }
            },
            transaction =>
            {
                switch (gameName)
                {
                    case "Chinamystery":
                        successCallback(
                            ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysterySlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "ChinaShores":
                        successCallback(
                            ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "LionFestival":
                        successCallback(
                            ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "LionFestivalProgressive":
                        successCallback(
                            ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "Maskedballnights":
                        successCallback(
                            ((Transaction<DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.MaskedBallNightsSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "BullMystery":
                        successCallback(
                            ((Transaction<DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "DragonPhoenix":
                        successCallback(
                            ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "MayanChief":
                        successCallback(
                            ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "RioDreams":
                        successCallback(
                            ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "MagnifyingMagic":
                        successCallback(
                            ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MagnifyingMagicSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "SolsticeCelebration":
                        successCallback(
                            ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "RichesWithDaikoku":
                        successCallback(
                            ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "RichesDaikokuProgressive":
                        successCallback(
                            ((Transaction<
                                    DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "WildAztec":
                        successCallback(
                            ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.WildAztecSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "FlyingFortune":
                        successCallback(
                            ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.FlyingFortuneSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "OpulentPhoenix":
                        successCallback(
                            ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "AdornedPeacock":
                        successCallback(
                            ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    case "SparklingNightlife":
                        successCallback(
                            ((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeSlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                    default:
                        // Unlike Slots_Spin, this method raises no VIP display event after the
                        // switch, on any path.
                        PSLog.LogError(gameName + " Not configured for spin result");
                        break;
                }
            },
            transaction =>
            {
                // Every error reaches failureCallback, and false is returned.
                failureCallback();
                return false;
            }));
    }

    /// <summary>
    /// Super free spins go through the regular FreeSpin endpoint. BullMystery is the only game
    /// handled.
    /// </summary>
    public void Slots_SuperFreeSpin(
        string gameName,
        long wagerPerLine,
        int superFreeSpinsRemaining,
        int[] superFreeSpinTotals,
        Action<ISpinResult> successCallback, Action failureCallback, string gameID = "")
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () =>
            {
                switch (gameName)
                {
                    case "BullMystery":
                        // The super counts take the places that regular free spins use in
                        // FreeSpin, with the same 30 lines.
                        return Games.BullMystery.FreeSpin(30, wagerPerLine, superFreeSpinsRemaining, superFreeSpinTotals);
                    default:
                        PSLog.LogError(this, $"Attempt to call Slots_SuperFreeSpin with unknown gameName[{gameName}]");
                        return null;
                }
            },
            transaction =>
            {
                // Other names are ignored here, so success is never reported for them.
                switch (gameName)
                {
                    case "BullMystery":
                        successCallback(
                            ((Transaction<DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels.SpinResult>)
                                transaction).Response);
                        break;
                }
            },
            transaction =>
            {
                // Failure reporting is the same as in Slots_FreeSpin, even for a name that
                // produced no request.
                failureCallback();
                return false;
            }));
    }
    
    /// <summary>
    /// Success callbacks carry no payload. Failures return false and are not reported to the
    /// caller.
    /// </summary>
    public void BullMystery_BalanceOfFortune_Set(Action successCallback)
    {
        // The transaction is ignored on success, so only the fact that the request succeeded
        // reaches the caller.
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.BullMystery.SetBalanceOfFortune(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }

    public void BullMystery_ChooseFreeSpins(Action successCallback)
    {
        // Same shape as the other BullMystery calls: a success callback without a payload, and
        // failures that return false without a report.
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.BullMystery.ChooseFreeSpins(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }
    
    public void BullMystery_ChooseSuperSpins(Action successCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.BullMystery.ChooseSuperSpins(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }
    
    #endregion
    /// <summary>
    /// Set, Clear and Claim exist for ChinaMystery, ChinaShores, LionFestival,
    /// LionFestivalProgressive, MayanChief, AdornedPeacock and SparklingNightlife. BullMystery has
    /// Set only.
    /// </summary>
    public void ChinaMystery_BalanceOfFortune_Set(Action successCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.ChinaMystery.SetBalanceOfFortune(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }
    
    /// <summary>
    /// Clear has the same shape as Set: the response body is ignored and failures are not reported
    /// to the caller.
    /// </summary>
    public void ChinaMystery_BalanceOfFortune_Clear(Action successCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.ChinaMystery.ClearBalanceOfFortune(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }
    
    /// <summary>
    /// cashOutAndClear is forwarded as is. What it does is decided by the game controller and the
    /// server.
    /// </summary>
    public void ChinaMystery_BalanceOfFortune_Claim(bool cashOutAndClear, Action<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryBonusModels.BalanceClaimResult> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.ChinaMystery.ClaimBalanceOfFortune(cashOutAndClear),
            transaction =>
            {
                // Each game has its own BalanceClaimResult type in its BonusModels namespace, so
                // the cast must name the same game as the controller used in the request.
                successCallback(((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryBonusModels.BalanceClaimResult>)transaction).Response);
            },
            transaction =>
            {
                // Claim is the only balance-of-fortune call that reports failure to the caller.
                // Set and Clear return false and report nothing.
                failureCallback();
                return false;
            }));
    }

    public void ChinaShores_BalanceOfFortune_Set(Action successCallback)
    {
        // ChinaShores uses its own controller, so these calls never touch ChinaMystery's balance.
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.ChinaShores.SetBalanceOfFortune(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }
    
    public void ChinaShores_BalanceOfFortune_Clear(Action successCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.ChinaShores.ClearBalanceOfFortune(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }
    
    public void ChinaShores_BalanceOfFortune_Claim(bool cashOutAndClear, Action<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresBonusModels.BalanceClaimResult> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.ChinaShores.ClaimBalanceOfFortune(cashOutAndClear),
            transaction =>
            {
                // The cast names ChinaShoresBonusModels. Using ChinaMystery's type here would
                // throw InvalidCastException on every success.
                successCallback(((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresBonusModels.BalanceClaimResult>)transaction).Response);
            },
            transaction =>
            {
                failureCallback();
                return false;
            }));
    }

    public void LionFestival_BalanceOfFortune_Set(Action successCallback)
    {
        // LionFestival keeps its own balance of fortune, separate from LionFestivalProgressive
        // below.
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.LionFestival.SetBalanceOfFortune(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }
    
    public void LionFestival_BalanceOfFortune_Clear(Action successCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.LionFestival.ClearBalanceOfFortune(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }
    
    public void LionFestival_BalanceOfFortune_Claim(bool cashOutAndClear, Action<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalBonusModels.BalanceClaimResult> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.LionFestival.ClaimBalanceOfFortune(cashOutAndClear),
            transaction => { successCallback(((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalBonusModels.BalanceClaimResult>)transaction).Response); },
            transaction =>
            {
                failureCallback();
                return false;
            })
        );
    }

    public void LionFestivalProgressive_BalanceOfFortune_Set(Action successCallback)
    {
        // The progressive variant has its own Set, Clear and Claim, built on its own controller
        // and its own BonusModels namespace.
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.LionFestivalProgressive.SetBalanceOfFortune(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }

    public void LionFestivalProgressive_BalanceOfFortune_Clear(Action successCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.LionFestivalProgressive.ClearBalanceOfFortune(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }

    public void LionFestivalProgressive_BalanceOfFortune_Claim(bool cashOutAndClear, Action<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveBonusModels.BalanceClaimResult> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.LionFestivalProgressive.ClaimBalanceOfFortune(cashOutAndClear),
            transaction => { successCallback(((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveBonusModels.BalanceClaimResult>)transaction).Response); },
            transaction =>
            {
                failureCallback();
                return false;
            })
        );
    }
    
    public void MayanChief_BalanceOfFortune_Set(Action successCallback)
    {
        // MayanChief follows the same three-call pattern as the other games listed at
        // ChinaMystery_BalanceOfFortune_Set.
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.MayanChief.SetBalanceOfFortune(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }
    
    public void MayanChief_BalanceOfFortune_Clear(Action successCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.MayanChief.ClearBalanceOfFortune(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }
    
    public void MayanChief_BalanceOfFortune_Claim(bool cashOutAndClear, Action<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefBonusModels.BalanceClaimResult> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.MayanChief.ClaimBalanceOfFortune(cashOutAndClear),
            transaction =>
            {
                // MayanChiefBonusModels is the model namespace here. It must change together with
                // the controller if the game is ever swapped.
                successCallback(((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefBonusModels.BalanceClaimResult>)transaction).Response);
            },
            transaction =>
            {
                failureCallback();
                return false;
            }));
    }
    
    public void AdornedPeacock_BalanceOfFortune_Set(Action successCallback)
    {
        // AdornedPeacock's Set forwards no arguments. Only Claim carries the cashOutAndClear flag.
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.AdornedPeacock.SetBalanceOfFortune(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }
    
    public void AdornedPeacock_BalanceOfFortune_Clear(Action successCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.AdornedPeacock.ClearBalanceOfFortune(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }
    
    public void AdornedPeacock_BalanceOfFortune_Claim(bool cashOutAndClear, Action<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockBonusModels.BalanceClaimResult> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.AdornedPeacock.ClaimBalanceOfFortune(cashOutAndClear),
            transaction =>
            {
                // The cast names AdornedPeacockBonusModels, which matches the controller used in
                // the request above.
                successCallback(((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockBonusModels.BalanceClaimResult>)transaction).Response);
            },
            transaction =>
            {
                failureCallback();
                return false;
            }));
    }
    
    public void SparklingNightlife_BalanceOfFortune_Set(Action successCallback)
    {
        // SparklingNightlife is the last game with balance-of-fortune calls, and it uses the same
        // pattern.
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.SparklingNightlife.SetBalanceOfFortune(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }
    
    public void SparklingNightlife_BalanceOfFortune_Clear(Action successCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.SparklingNightlife.ClearBalanceOfFortune(),
            transaction => { successCallback(); },
            transaction => { return false; })
        );
    }
    
    public void SparklingNightlife_BalanceOfFortune_Claim(bool cashOutAndClear, Action<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeBonusModels.BalanceClaimResult> successCallback, Action failureCallback)
    {
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Games.SparklingNightlife.ClaimBalanceOfFortune(cashOutAndClear),
            transaction =>
            {
                // The cast names SparklingNightlifeBonusModels, matching Games.SparklingNightlife
                // in the request.
                successCallback(((Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeBonusModels.BalanceClaimResult>)transaction).Response);
            },
            transaction =>
            {
                failureCallback();
                return false;
            }));
    }
    

    #region Games Progressive
    
    /// <summary>
    /// The result is pushed into the shared progressive controller instead of a callback. Failures
    /// are dropped.
    /// </summary>
    public void ProgressiveGetState(string gameId)
    {
        // gameId is passed straight to GetProgressiveState. Unlike the slot methods, there is no
        // name switch here, so any string is sent.
        StartCoroutine(DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.PerformRequest(
            () => Progressives.GetProgressiveState(gameId),
            transaction =>
            {
                // The second argument is true on every call from this method. What it means is
                // defined by setProgressiveData.
                SlotsMetaControllers.GetInstance().SlotsProgressiveController.setProgressiveData(((Transaction<DorveRo.Network.Models.JackpotInfo>) transaction).Response, true);

            },
            transaction =>
            {
                // Failures return false and change nothing, so the progressive controller keeps
                // its previous data.
                return false;
            })
        );
    }
    
    #endregion

    #endregion
}
