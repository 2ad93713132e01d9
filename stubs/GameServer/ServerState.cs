// Stands in for the game's backend: what the stand-in server keeps across requests (players by
// their ids and tokens, coupon codes, processed store receipts, progressive jackpots, the reward
// catalogue and the store bundles), plus each slot game's reels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed class ServerState
    {
        /// <summary>The games the index names under "Games" (the client's GetGamesPath ids), each served at games/&lt;lower-case id&gt;.</summary>
        public static readonly string[] GameNames =
        {
            "ChinaMystery", "ChinaShores", "LionFestival", "LionFestivalProgressive", "MaskedBallNights",
            "DragonPhoenix", "BullMystery", "MayanChief", "RioDreams", "MagnifyingMagic", "SolsticeCelebration",
            "RichesDaikoku", "RichesWithDaikoku", "RichesDaikokuProgressive", "WildAztec", "FlyingFortune",
            "OpulentPhoenix", "AdornedPeacock", "SparklingNightlife",
        };

        /// <summary>Games whose answers carry the Balance of Fortune bonus.</summary>
        public static readonly HashSet<string> BalanceOfFortuneGames = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "chinamystery", "chinashores", "lionfestival", "lionfestivalprogressive", "mayanchief", "adornedpeacock", "sparklingnightlife", "bullmystery",
        };

        /// <summary>Games with a progressive jackpot (Common.Jackpots.GameJackpots).</summary>
        public static readonly string[] ProgressiveGames = { "LionFestivalProgressive", "RichesDaikokuProgressive" };

        public static readonly long[] LineBets = { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000 };

        /// <summary>The auto-spin counts, one a Popsicle button; the n-th unlocks at level n.</summary>
        public static readonly int[] AutoSpins = { 5, 10, 25, 50, 100 };

        /// <summary>
        /// The one adventure quest the stand-in runs, its stages and nodes: a stage a row, a node its goal's target
        /// (even nodes count spins, odd nodes wins). A test may set its own before the players sign in.
        /// </summary>
        public long[][] AdventureGoals = { new long[] { 10, 3, 10 }, new long[] { 15, 4, 15 }, new long[] { 20, 5, 20 } };

        public readonly List<Player> Players = new List<Player>();
        /// <summary>The server's draws (reel stops, wins, free-spin triggers...); a test may seed it.</summary>
        public Random Random = new Random();

        /// <summary>Coupon code -> credits it gives. Tests may add their own.</summary>
        public readonly Dictionary<string, long> Coupons = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase)
        {
            { "WELCOME", 25000 },
            { "FREECHIPS", 100000 },
        };

        /// <summary>Coupon codes past their end.</summary>
        public readonly HashSet<string> ExpiredCoupons = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "OLDCHIPS" };

        /// <summary>Gifts that purchases made and no friend has collected yet: gifting token -> credits. Tests may add their own.</summary>
        public readonly Dictionary<string, long> Gifts = new Dictionary<string, long>();

        /// <summary>Store receipts already turned into chips (a receipt pays once).</summary>
        public readonly HashSet<string> ProcessedReceipts = new HashSet<string>();

        // The promo groups that the startup hands every player ({Id, Group, Duration, Enabled, Until}); none by default.
        public readonly List<object> Promos = new List<object>();

        public readonly Dictionary<string, decimal> JackpotBalances = new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase);

        private readonly Dictionary<string, int[][]> reels = new Dictionary<string, int[][]>(StringComparer.OrdinalIgnoreCase);

        public ServerState()
        {
            foreach (var game in ProgressiveGames)
            {
                JackpotBalances[game] = 1000000m;
            }
        }

        /// <summary>The experience a new player starts with.</summary>
        public long NewPlayerExperience;

        public Player NewPlayer()
        {
            // Due from the whole second of the sign-up: the Date header that sets the client's clock carries whole seconds.
            DateTime now = DateTime.UtcNow;
            now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
            var player = new Player
            {
                Experience = NewPlayerExperience,
                AccountId = (100000 + Players.Count + 1).ToString(),
                AccessToken = NewToken(),
                SessionId = Guid.NewGuid().ToString("N"),
                NextHourlyBonusAt = now,
                NextDailyBonusAt = now,
                NextVideoBonusAt = now,
            };
            Players.Add(player);
            return player;
        }

        public string NewToken()
        {
            return Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
        }

        public Player ByToken(string token)
        {
            return string.IsNullOrEmpty(token) ? null : Players.FirstOrDefault(p => p.AccessToken == token);
        }

        public Player ByCredential(string id)
        {
            return string.IsNullOrEmpty(id) ? null : Players.LastOrDefault(p => p.CredentialId == id);
        }

        public Player ByFacebook(string token)
        {
            return string.IsNullOrEmpty(token) ? null : Players.LastOrDefault(p => p.FacebookToken == token);
        }

        public object Jackpots()
        {
            return new
            {
                BoundHighPercent = 1.05m,
                BoundLowPercent = 0.95m,
                ClientChangeRate = 0.01m,
                Disabled = false,
                GameJackpots = JackpotBalances.Select(pair => new
                {
                    GameId = pair.Key,
                    Balance = pair.Value,
                    Disabled = false,
                    MinLineBet = 1m,
                    WinEvents = new List<object>(),
                }).ToList(),
            };
        }

        /// <summary>
        /// A game's reel strips as symbol indices: five reels of 32 to 40 stops over the game's
        /// symbols, drawn once per game (seeded by its name, so they stay the same for the run).
        /// </summary>
        public int[][] Reels(string game)
        {
            int[][] strips;
            if (!reels.TryGetValue(game, out strips))
            {
                var seeded = new Random(StableHash(game));
                int symbols = Symbols(game).Length;
                strips = new int[5][];
                for (int reel = 0; reel < strips.Length; reel++)
                {
                    strips[reel] = new int[32 + seeded.Next(9)];
                    for (int stop = 0; stop < strips[reel].Length; stop++)
                    {
                        strips[reel][stop] = seeded.Next(symbols);
                    }
                }
                reels[game] = strips;
            }
            return strips;
        }

        /// <summary>SymbolsAtIndexPosition: the name of each symbol index used on the reels.</summary>
        public static readonly string[] SymbolNames = { "9", "10", "J", "Q", "K", "A", "M4", "M3", "M2", "M1", "WILD", "BONUS" };

        /// <summary>Each game's symbols, as its view spins them (its AvailableSymbolsPerReel) and its art names them.</summary>
        private static readonly Dictionary<string, string[]> GameSymbolNames = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "AdornedPeacock", new[] { "PEACOCK", "WOMAN", "ZITHER", "BLUELILY", "PEACHLILY", "A", "K", "Q", "J", "TEN", "NINE", "JEWEL" } },
            { "BullMystery", new[] { "FLOWER", "BULL", "TROPHY", "SHOES", "COIN", "HAT", "A", "K", "Q", "J", "TEN", "NINE" } },
            { "ChinaMystery", new[] { "J", "TURTLE", "Q", "K", "MARK", "A", "COIN", "LANTERN", "POT", "TEN", "NINE", "WOMAN" } },
            { "ChinaShores", new[] { "J", "Q", "K", "A", "TEN", "NINE", "LANTERN", "BALL", "POT", "TURTLE", "MARK", "PANDA" } },
            { "DragonPhoenix", new[] { "NINE", "TEN", "J", "Q", "K", "A", "PHOENIX", "MARK", "BASKET", "INGOTS", "TURTLE", "KOI", "DRAGON" } },
            { "FlyingFortune", new[] { "DRAGON", "CHARACTER", "LIONHEAD", "COIN", "LANTERN", "FAN", "A", "K", "Q", "J", "TEN", "NINE", "INNER" } },
            { "LionFestival", new[] { "J", "Q", "K", "A", "TEN", "NINE", "LANTERN", "GOLDCOIN", "PAGODA", "FIRECRACKER", "DRUM", "LIONHEAD" } },
            { "LionFestivalProgressive", new[] { "J", "Q", "K", "A", "TEN", "NINE", "LANTERN", "GOLDCOIN", "PAGODA", "FIRECRACKER", "DRUM", "LIONHEAD" } },
            { "MagnifyingMagic", new[] { "NINE", "TEN", "J", "Q", "K", "A", "WOMAN", "POCKETWATCH", "WANDANDGLOVES", "BOOK", "LOCKANDKEY", "BOTTLE", "DOVE", "WOMANFULLLENGTH_0", "WOMANFULLLENGTH_1", "WOMANFULLLENGTH_2", "WOMANFULLLENGTH_3" } },
            { "MaskedBallNights", new[] { "NINE", "CARRIAGE", "J", "DIAMOND", "A", "K", "MASK", "LAMP", "TEN", "WOMAN", "Q", "FAN" } },
            { "MayanChief", new[] { "CHEST", "CUP", "JAGUAR", "BIRD", "RELIEF", "DOOR", "A", "K", "Q", "J", "TEN", "NINE", "MAN" } },
            { "OpulentPhoenix", new[] { "PHOENIX_0", "PHOENIX_1", "PHOENIX_2", "PHOENIX_3", "PHOENIX_4", "PHOENIX_5", "PHOENIX_6", "WOMAN", "DRAGON", "VASE", "FAN", "HAIRPIN", "A", "K", "Q", "J", "TEN", "NINE", "SUN" } },
            { "RichesDaikoku", new[] { "NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN" } },
            { "RichesWithDaikoku", new[] { "NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN" } },
            { "RichesDaikokuProgressive", new[] { "NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN" } },
            { "RioDreams", new[] { "WOMAN", "HAT", "NECKLACE", "DRUMS", "SHAKERS", "JEWEL", "A_INNER", "K_INNER", "Q_INNER", "J_INNER", "TEN_INNER", "NINE_INNER", "WOMAN_INNER", "SHAKERS_INNER", "DRUMS_INNER", "NECKLACE_INNER", "HAT_INNER", "A", "K", "Q", "J", "TEN", "NINE" } },
            { "SolsticeCelebration", new[] { "NINE", "TEN", "J", "Q", "K", "A", "SUN", "GEM", "HORSE", "BUTTERFLY", "FLOWER", "WOMAN" } },
            { "SparklingNightlife", new[] { "DOLLAR", "GOLD", "ROULETTE", "DICE", "CARDS", "A", "K", "Q", "J", "TEN", "NINE", "DIAMOND", "WOMAN", "INNER" } },
            { "WildAztec", new[] { "MAN", "STATUE", "STAFF", "NECKLACE", "KNIFE", "A", "K", "Q", "J", "TEN", "NINE", "MASK", "MANWITHMASK" } },
        };

        /// <summary>The symbols of a slot game (SymbolNames for another game).</summary>
        public static string[] Symbols(string game)
        {
            string[] names;
            return game != null && GameSymbolNames.TryGetValue(game, out names) ? names : SymbolNames;
        }

        private static int StableHash(string text)
        {
            unchecked
            {
                int hash = 17;
                foreach (char c in text.ToLowerInvariant())
                {
                    hash = hash * 31 + c;
                }
                return hash;
            }
        }

        // Reward catalogue the Rewards routes offer (partner 1 limits its purchases).
        public static readonly RewardItem[] RewardCatalogue =
        {
            new RewardItem { Id = 101, TypeId = 1, PropertyId = 1, PartnerId = 1, Name = "Buffet for Two", Value = 150, Quantity = 40 },
            new RewardItem { Id = 102, TypeId = 2, PropertyId = 1, PartnerId = 1, Name = "Show Tickets", Value = 400, Quantity = 8 },
            new RewardItem { Id = 103, TypeId = 3, PropertyId = 2, PartnerId = 2, Name = "Hotel Night", Value = 900, Quantity = null },
            new RewardItem { Id = 104, TypeId = 7, PropertyId = 2, PartnerId = 2, Name = "Spa Day", Value = 2500, Quantity = 0 },
        };

        // Store bundles (PurchaseBundle): id, base credits, bonus percent, USD price.
        public static readonly BundleItem[] Bundles =
        {
            new BundleItem { Id = 1, BaseCredits = 100000, BonusPercent = 0, Usd = 1.99m, Loyalty = 2 },
            new BundleItem { Id = 2, BaseCredits = 300000, BonusPercent = 10, Usd = 4.99m, Loyalty = 5 },
            new BundleItem { Id = 3, BaseCredits = 700000, BonusPercent = 20, Usd = 9.99m, Loyalty = 10 },
            new BundleItem { Id = 4, BaseCredits = 1600000, BonusPercent = 30, Usd = 19.99m, Loyalty = 20 },
            new BundleItem { Id = 5, BaseCredits = 4500000, BonusPercent = 50, Usd = 49.99m, Loyalty = 50 },
            new BundleItem { Id = 9, BaseCredits = 1000000, BonusPercent = 100, Usd = 4.99m, Loyalty = 5, Offer = true },
            // The single purchase pack for a player who never paid (decoration FIRST_PAYER_NONMON).
            new BundleItem { Id = 6, BaseCredits = 500000, BonusPercent = 100, Usd = 2.99m, Loyalty = 3, Decoration = 3 },
        };
    }

    public sealed class RewardItem
    {
        public int Id;
        public int TypeId;
        public int PropertyId;
        public int PartnerId;
        public string Name;
        public decimal Value;
        public int? Quantity;
    }

    public sealed class BundleItem
    {
        public short Id;
        public long BaseCredits;
        public short BonusPercent;
        public decimal Usd;
        public int Loyalty;
        public bool Offer;
        public short Decoration;   // the store's decoration where not the one the bonus percent gives

        public long CreditsTotal { get { return BaseCredits + BaseCredits * BonusPercent / 100; } }
    }
}
