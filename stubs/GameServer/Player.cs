// Stands in for the game's backend: the state the stand-in server keeps for one player (ids and
// tokens, balances, bonus timers, bingo card, rewards wallet, adventure progress, per-game state),
// and the "Common" block the client reads from most answers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed class Player
    {
        public const int MaximumLevel = 100;
        public const long LoyaltyMeterFull = 50000;

        public string AccountId;
        public string DeviceId;
        public string DeviceAdId;
        /// <summary>The device account's id and password (DeviceAccountCredentials) handed out at registration.</summary>
        public string CredentialId;
        public string CredentialPassword;
        /// <summary>The startup's AccessToken; later requests authenticate with it.</summary>
        public string AccessToken;
        /// <summary>Access tokens replaced by a later startup: a request still carrying one was made by a session that has been taken over.</summary>
        public readonly List<string> RetiredTokens = new List<string>();
        public string FacebookToken;
        public string SessionId;

        public long Credits = 500000;
        public long Premium = 20;
        public long Loyalty;
        public long Experience;

        public DateTime NextHourlyBonusAt;
        public DateTime NextDailyBonusAt;
        public DateTime NextVideoBonusAt;
        public DateTime? LastDailyBonusAt;
        public int DaysInARow;
        /// <summary>The daily wheel result spun but not yet claimed (DailyBonus/claim pays it).</summary>
        public DailyWheelResult UnclaimedDailyBonus;
        public DateTime NextDailyBonusChestAt;
        public long? UnclaimedChestCredits;
        public bool RatingBonusCollected;

        public readonly HashSet<string> RedeemedCoupons = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public long LoyaltyMeter;

        // Bingo: a 5x5 card of numbers 1..75 (centre free = 0), numbers drawn so far, the hopper of balls shown per spin.
        public List<int> BingoCard;
        public List<int> BingoCollected = new List<int>();
        public List<int> BingoHopper = new List<int>();
        public int BingoSpinsSinceDraw;
        public decimal? BingoPremiumAwarded;

        // Rewards wallet.
        public readonly List<PurchasedRewardRecord> PurchasedRewards = new List<PurchasedRewardRecord>();

        // Adventure: stage and node of the one adventure the stand-in runs.
        public int AdventureStage;
        public int AdventureNode;
        public long AdventureAccrued;
        public bool AdventureComplete;

        // Purchases.
        public PurchaseSpinRecord PendingPurchaseSpin;
        public DateTime? ExperienceMultiplierUntil;
        /// <summary>The promos (experiments) the startup names: { Id, Group, Until, Duration }.</summary>
        public readonly List<object> Promos = new List<object>();

        public readonly Dictionary<string, GameProgress> Games = new Dictionary<string, GameProgress>(StringComparer.OrdinalIgnoreCase);

        // Filled while one request is handled, sent in that request's Common block.
        public readonly List<object> Deltas = new List<object>();
        public object PendingLevelUp;
        public object PendingAdventure;
        public object PendingBingoPerSpin;
        public int PendingLoyaltyAwarded;

        public GameProgress Game(string name)
        {
            GameProgress progress;
            if (!Games.TryGetValue(name, out progress))
            {
                progress = new GameProgress();
                Games[name] = progress;
            }
            return progress;
        }

        public void BeginRequest()
        {
            Deltas.Clear();
            PendingLevelUp = null;
            PendingAdventure = null;
            PendingBingoPerSpin = null;
            PendingLoyaltyAwarded = 0;
        }

        /// <summary>Moves a balance and records the change (Balances.Deltas) with its DeltaReason name.</summary>
        public void Add(string currency, long amount, string reason)
        {
            if (amount == 0)
            {
                return;
            }
            switch (currency)
            {
                case "Credits": Credits += amount; break;
                case "Premium": Premium += amount; break;
                case "Loyalty": Loyalty += amount; break;
                case "Experience": AddExperience(amount, reason); return;
            }
            Deltas.Add(new { Amount = amount, CurrencyType = currency, Reason = reason });
        }

        private void AddExperience(long amount, string reason)
        {
            int before = Level;
            if (ExperienceMultiplierUntil.HasValue && ExperienceMultiplierUntil.Value > DateTime.UtcNow)
            {
                amount *= 2;
            }
            Experience += amount;
            Deltas.Add(new { Amount = amount, CurrencyType = "Experience", Reason = reason });
            int after = Level;
            if (after > before)
            {
                var info = LevelInfo(after);
                Add("Credits", LevelCredits(after), "LevelUp");
                Add("Loyalty", LevelLoyalty(after), "LevelUp");
                PendingLevelUp = info;
            }
        }

        public static long ExperienceBegin(int level)
        {
            return 25000L * (level - 1) * (level - 1);
        }

        public int Level
        {
            get
            {
                int level = 1;
                while (level < MaximumLevel && Experience >= ExperienceBegin(level + 1))
                {
                    level++;
                }
                return level;
            }
        }

        private static long LevelCredits(int level) { return 10000L * level; }
        private static long LevelLoyalty(int level) { return 5L * level; }

        public object LevelInfo(int level)
        {
            return new
            {
                CreditsAwardedForCompletion = LevelCredits(level + 1),
                CreditsAwardedForVideoBonus = 1000L * level,
                LoyaltyAwardedForCompletion = LevelLoyalty(level + 1),
                PremiumAwardedForCompletion = 0,
                ExperienceBegin = ExperienceBegin(level),
                ExperienceEnd = ExperienceBegin(level + 1),
                Level = level,
                VipTier = level / 10,
                VipColor = string.Empty,
            };
        }

        public object Balances()
        {
            return new { Credits = Credits, Experience = Experience, Loyalty = Loyalty, Premium = Premium, Deltas = Deltas.ToList() };
        }

        /// <summary>Fills the loyalty meter by a spin's wager; a full meter awards loyalty points.</summary>
        public void FillLoyaltyMeter(long wager)
        {
            LoyaltyMeter += wager;
            if (LoyaltyMeter >= LoyaltyMeterFull)
            {
                LoyaltyMeter -= LoyaltyMeterFull;
                PendingLoyaltyAwarded = 10;
                Add("Loyalty", 10, "SlotsGamePlay");
            }
        }

        public object Common(ServerState server)
        {
            // The meter's fill as the client reads it: a fraction of the full meter (0.45 for 45%).
            decimal fill = Math.Round((decimal)LoyaltyMeter / LoyaltyMeterFull, 4);
            return new
            {
                Balances = Balances(),
                Unlocks = Unlocks(),
                IsLoyaltyAvailable = true,
                LoyaltyAccumulator = new
                {
                    BananaFillPercent = fill,
                    BananaLoyaltyFull = 10,
                    FishbowlFillPercent = fill,
                    FishbowlLoyaltyFull = 10,
                    LoyaltyAwarded = PendingLoyaltyAwarded,
                },
                LevelUpEvent = PendingLevelUp,
                AdventureCommon = PendingAdventure,
                Jackpots = server.Jackpots(),
                BingoPerSpinState = PendingBingoPerSpin,
            };
        }

        /// <summary>What this player's level has unlocked (Common.Unlocks): all games, autospin counts and line bets up to the level's cap.</summary>
        public object Unlocks()
        {
            return new
            {
                Games = ServerState.GameNames.ToList(),
                Autospins = ServerState.AutoSpins.ToList(),
                LineBets = ServerState.LineBets.Where(b => b <= MaxLineBet).Select(b => (decimal)b).ToList(),
            };
        }

        public long MaxLineBet
        {
            get { return 500L * Level; }
        }
    }

    /// <summary>Per-game state: free spins awarded and left, the Balance of Fortune bonus, super spins.</summary>
    public sealed class GameProgress
    {
        public int FreeSpinsRemaining;
        public int FreeSpinsTotal;
        public long FreeSpinRequiredWager;
        public long AmountWonInBatch;
        public int SuperSpinsRemaining;
        public bool BonusOffered;
        public long BonusMinChips;
        public long BonusMaxChips;
        public bool InBonusScreen;
        public bool BonusActive;
        public decimal BonusMoneyLeft;
        public int BonusBasisFreeSpins;
        public int[] LastReelIndex;
        /// <summary>OpulentPhoenix: the reels whose phoenix is awake in the free-spin batch.</summary>
        public bool[] PhoenixEnables;
    }

    public sealed class DailyWheelResult
    {
        public string Type;
        public long Value;
        public int WedgeIndex;
        public int DaysInARow;
        public decimal DaysInARowMultiplier;
        public long DaysInARowValue;
        public int VipLevel;
        public decimal VipPercent;
        public long VipValue;
        public long Total;
        public DateTime SpunAt;
    }

    public sealed class PurchasedRewardRecord
    {
        public int TransactionId;
        public int RewardId;
        public decimal Cost;
        public string RedemptionCode;
        public DateTime Expires;
        public bool Canceled;
        public string FirstName;
        public string LastName;
        public string Email;
    }

    public sealed class PurchaseSpinRecord
    {
        public string Token;
        public int Wedge;
        public int Multiplier;
        public long BaseCredits;
        public bool Claimed;
    }
}
