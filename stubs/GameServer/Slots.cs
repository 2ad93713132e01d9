// Stands in for the game's backend: the slot games of the stand-in server. Each game answers its
// state (the metadata the client loads: reels, symbols, valid wagers, free-spin and bonus state)
// and spins: the wager leaves the balance, reel stops are drawn at random on that game's reels,
// some spins carry a line win that is paid, some trigger free spins, and the end of a free-spin
// batch can offer the Balance of Fortune bonus. No game maths is rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal sealed class Slots
    {
        private const int Rows = 3;
        private const int FreeSpinsAwarded = 10;

        /// <summary>The multipliers of a super spin's win (BullMystery's super spins show 8x, 18x, 28x).</summary>
        private static readonly int[] SuperWinMultipliers = { 8, 18, 28 };

        /// <summary>Games whose spin answers cannot carry a free-spin trigger event.</summary>
        private static readonly HashSet<string> NoFreeSpinTrigger = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "dragonphoenix", "flyingfortune" };

        /// <summary>Games whose free spins are triggered by a scatter (PossibleScatterPayWin), not by a payline among the PLW.</summary>
        private static readonly HashSet<string> ScatterFreeSpinTrigger = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "magnifyingmagic", "maskedballnights", "opulentphoenix", "richesdaikoku", "richeswithdaikoku", "richesdaikokuprogressive", "riodreams", "solsticecelebration", "wildaztec",
        };

        private readonly Router router;

        public Slots(Router router)
        {
            this.router = router;
        }

        private ServerState State { get { return router.State; } }

        private string GameName(string id)
        {
            return ServerState.GameNames.Concat(router.Server.ExtraGames)
                .FirstOrDefault(name => name.Equals(id, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// games/&lt;game&gt;/state or /metadata (GET), /spin or /freespin (POST SpinRequest {SO, CLP,
        /// FSRT[, SW]}; SO [2], or a remaining count in FSRT, is a free spin), /SetInBScreen, /ClearInBScreen, /CreateBalanceOfFortune,
        /// /BalanceOfFortuneCashOutAndClear, /ChooseFreeSpins, /ChooseSuperSpins (POST). Unknown game
        /// or action: 404.
        /// </summary>
        public Response Handle(Request request)
        {
            if (request.Segments.Length < 3 || GameName(request.Segments[1]) == null)
            {
                return Router.NotFound(request);
            }
            string game = request.Segments[1];
            string name = GameName(game);
            return router.Authenticated(request, player =>
            {
                var progress = player.Game(game);
                switch (request.Segments[2])
                {
                    case "state":
                    case "metadata":
                        return Response.Ok(StateAnswer(player, game, name));
                    case "spin":
                    case "freespin":
                        return Spin(request, player, game);
                    case "setinbscreen":
                        progress.InBonusScreen = true;
                        return Response.Ok(new { Common = player.Common(State) });
                    case "clearinbscreen":
                        // The offer's free spins taken: the bonus is cleared.
                        progress.InBonusScreen = false;
                        progress.BonusOffered = false;
                        return Response.Ok(new { Common = player.Common(State) });
                    case "createbalanceoffortune":
                        return CreateBalanceOfFortune(player, progress);
                    case "balanceoffortunecashoutandclear":
                        return CashOut(player, progress);
                    case "choosefreespins":
                        return Choose(player, progress, false);
                    case "choosesuperspins":
                        return Choose(player, progress, true);
                    case "pickclaimoffpaid":
                    case "pickclaimfreespins":
                    case "pickclaimsymbolaswild":
                        return Response.Ok(StateAnswer(player, game, name));
                    default:
                        return Router.NotFound(request);
                }
            });
        }

        // ---- state ----

        /// <summary>
        /// The levels that the game's win celebration reads, each up to a multiple of the wager: Win_01 to Win_24
        /// (Win_NN up to NN times, Win_24 above) in the games listed here, SMALL, MEDIUM, HUGE and EPIC in a
        /// GameEngine2 game, whose client compares the win over the line bet with each Max over the cost to play:
        /// its multiples are sent times that cost squared.
        /// </summary>
        private object[] CelebrationLevels(string game)
        {
            if (ServerState.GameNames.Contains(game, StringComparer.OrdinalIgnoreCase))
            {
                return Enumerable.Range(1, 24).Select(n => (object)new { Max = n < 24 ? (long)n : 1000000000L, Level = "Win_" + n.ToString("00") }).ToArray();
            }
            long cost = router.Server.ExtraGameCosts.TryGetValue(game, out long c) ? c * c : 1;
            return new object[] { new { Max = 2L * cost, Level = "SMALL" }, new { Max = 5L * cost, Level = "MEDIUM" }, new { Max = 15L * cost, Level = "HUGE" }, new { Max = 1000000000L * cost, Level = "EPIC" } };
        }

        private object StateAnswer(Player player, string game, string name)
        {
            var progress = player.Game(game);
            var reels = State.Reels(game);
            var stops = progress.LastReelIndex ?? reels.Select(r => 0).ToArray();
            // The rows on view at the last stops, as each view builds its reels from them (some games count their rows by them).
            var window = Window(reels, stops);
            return new
            {
                Common = player.Common(State),
                GameToLaunch = name,
                SymbolsAtIndexPosition = ServerState.Symbols(game),
                ReelsBySymbolIndex = window,
                FinalReelsBySymbolIndex = window,
                ValidPaylineWagers = ServerState.LineBets.Where(b => b <= player.MaxLineBet).ToArray(),
                WinCelebrationThresholds = new { Entries = CelebrationLevels(game) },
                FreeSpinState = FreeSpinState(progress, game),
                SuperSpinState = SuperSpinState(progress),
                BalanceOfFortuneState = progress.BonusActive
                    ? new object[] { new { BasisFreeSpinCount = progress.BonusBasisFreeSpins, MoneyLeft = progress.BonusMoneyLeft } }
                    : new object[0],
                ReelIndex = stops,
                // The symbols that can vanish in free spins (MagnifyingMagic), in the order its topper shows them: all but WILD and BONUS.
                VanishingSymbolIndices = Enumerable.Range(0, ServerState.SymbolNames.Length - 2).ToArray(),
            };
        }

        private object[] FreeSpinState(GameProgress progress, string game)
        {
            if (progress.FreeSpinsRemaining <= 0)
            {
                return new object[0];
            }
            return new object[]
            {
                new
                {
                    OriginalTotalFreeSpins = new[] { progress.FreeSpinsTotal },
                    NumRemainingFreeSpins = progress.FreeSpinsRemaining,
                    RequiredWager = progress.FreeSpinRequiredWager,
                    SampleCompliantFreeSpinWagers = new int[0],
                    AmountWonInBatchSoFar = progress.AmountWonInBatch,
                    BalanceOfFortuneAvailable = BonusOffer(progress, game),
                },
            };
        }

        private static object[] SuperSpinState(GameProgress progress)
        {
            if (progress.SuperSpinsRemaining <= 0)
            {
                return new object[0];
            }
            return new object[]
            {
                new
                {
                    OriginalTotalFreeSpins = new[] { progress.FreeSpinsTotal },
                    NumRemainingSuperSpins = progress.SuperSpinsRemaining,
                    NumRemainingFreeSpins = progress.FreeSpinsRemaining,
                    RequiredWager = progress.FreeSpinRequiredWager,
                    SampleCompliantFreeSpinWagers = new int[0],
                    AmountWonInBatchSoFar = progress.AmountWonInBatch,
                },
            };
        }

        /// <summary>Offers the Balance of Fortune, its credit prize between half and twice the amount; its BalanceOfFortuneAvailable entries.</summary>
        private static object[] OfferBonus(GameProgress progress, string game, long amount)
        {
            progress.BonusOffered = true;
            progress.BonusMinChips = amount / 2;
            progress.BonusMaxChips = amount * 2;
            return BonusOffer(progress, game);
        }

        /// <summary>BalanceOfFortuneAvailable entries while a bonus is offered (BullMystery's carry its free/super spins choice).</summary>
        private static object[] BonusOffer(GameProgress progress, string game)
        {
            if (!progress.BonusOffered)
            {
                return new object[0];
            }
            if (game == "bullmystery")
            {
                return new object[] { new { BScreen = true, SuperSpins = 5, FreeSpinsRemainder = 0, FreeSpins = FreeSpinsAwarded } };
            }
            return new object[] { new { BScreen = true, MinChips = progress.BonusMinChips, MaxChips = progress.BonusMaxChips } };
        }

        // ---- spin ----

        private Response Spin(Request request, Player player, string game)
        {
            var progress = player.Game(game);
            var so = Numbers(request.Field("SO"));
            var clp = Numbers(request.Field("CLP"));
            bool free = so.Contains(2) || Numbers(request.Field("FSRT")).Length > 0;
            long total;
            long perLine;
            bool super = false;
            if (free)
            {
                if (progress.FreeSpinsRemaining <= 0 && progress.SuperSpinsRemaining <= 0)
                {
                    return Response.Error(403, "No free spins left");
                }
                total = progress.FreeSpinRequiredWager;
                perLine = clp.Length >= 3 ? clp[2] : Math.Max(1, total / 30);
                if (progress.SuperSpinsRemaining > 0)
                {
                    progress.SuperSpinsRemaining--;
                    super = true;
                }
                else
                {
                    progress.FreeSpinsRemaining--;
                }
            }
            else
            {
                if (clp.Length >= 3)
                {
                    total = clp[0];
                    perLine = clp[2];
                    if (perLine <= 0 || clp[1] <= 0 || total != clp[1] * perLine)
                    {
                        return Response.Error(400, "Wager does not match lines times line bet");
                    }
                }
                else if (clp.Length == 1 && clp[0] > 0)
                {
                    total = clp[0];
                    perLine = Math.Max(1, total / 30);
                }
                else
                {
                    return Response.Error(400, "No wager");
                }
                // A side wager (SW) is staked on top of the line wager.
                var sideToken = request.Field("SW");
                long side = sideToken != null && sideToken.Type == JTokenType.Integer ? Math.Max(0, sideToken.Value<long>()) : 0;
                if (player.Credits < total + side)
                {
                    return Response.Error(403, "Insufficient credits");
                }
                player.Add("Credits", -(total + side), "ReelSpin");
                player.Add("Experience", total + side, "ReelSpin");
                player.FillLoyaltyMeter(total + side);
            }

            var reels = State.Reels(game);
            var stops = reels.Select(r => State.Random.Next(r.Length)).ToArray();
            var plw = new List<long>();
            var superWinMultiplier = new List<int>();
            long win = 0;
            // About one spin in three carries a line win: the stops of the first reels are moved to
            // real positions of those reels that show reel 0's symbol on payline 0 (middle row) or
            // payline 1 (top row).
            if (State.Random.Next(3) == 0)
            {
                int line = State.Random.Next(2);
                int row = line == 0 ? 1 : 0;
                int symbol = reels[0][(stops[0] + row) % reels[0].Length];
                int count = 3 + (State.Random.Next(10) < 7 ? 0 : State.Random.Next(10) < 7 ? 1 : 2);
                int matched = 1;
                for (int reel = 1; reel < count; reel++)
                {
                    var positions = Enumerable.Range(0, reels[reel].Length).Where(i => reels[reel][i] == symbol).ToList();
                    if (positions.Count == 0)
                    {
                        break;
                    }
                    int position = positions[State.Random.Next(positions.Count)];
                    stops[reel] = (position - row + reels[reel].Length) % reels[reel].Length;
                    matched++;
                }
                if (matched >= 3)
                {
                    long pays = (matched == 3 ? 5 : matched == 4 ? 25 : 100) * (1 + symbol / 3);
                    win = perLine * pays;
                    if (super)
                    {
                        superWinMultiplier.Add(SuperWinMultipliers[State.Random.Next(SuperWinMultipliers.Length)]);
                        win *= superWinMultiplier[0];
                    }
                    if (string.Equals(game, "DragonPhoenix", StringComparison.OrdinalIgnoreCase))
                    {
                        // DragonPhoenix's pays: win, reel count, then the row of the win on each of those reels.
                        plw.AddRange(new long[] { win, matched });
                        plw.AddRange(Enumerable.Repeat((long)row, matched));
                    }
                    else
                    {
                        plw.AddRange(new long[] { line, win, (1L << matched) - 1 });
                    }
                }
            }
            progress.LastReelIndex = stops;
            if (win > 0)
            {
                player.Add("Credits", win, "ReelSpin");
            }

            object progressive = free ? null : Progressive(player, game, total, reels.Length);

            var reelSpinEvents = new List<object>();
            object bonusOffer = null;
            object scatter = null;
            if (free)
            {
                progress.AmountWonInBatch += win;
                if (progress.FreeSpinsRemaining == 0 && progress.SuperSpinsRemaining == 0 && !progress.BonusActive && ServerState.BalanceOfFortuneGames.Contains(game) && progress.AmountWonInBatch > 0)
                {
                    bonusOffer = OfferBonus(progress, game, progress.AmountWonInBatch);
                }
            }
            else
            {
                router.Meta.OnSpin(player);
                router.Meta.OnSpin(player, perLine, win);
                if (progress.FreeSpinsRemaining == 0 && !NoFreeSpinTrigger.Contains(game) && State.Random.Next(20) == 0)
                {
                    progress.FreeSpinsRemaining = FreeSpinsAwarded;
                    progress.FreeSpinsTotal = FreeSpinsAwarded;
                    progress.FreeSpinRequiredWager = total;
                    progress.AmountWonInBatch = 0;
                    // The games with a Balance of Fortune offer it with the batch: the free spins, or a credit prize
                    // between half and twice the batch's wagers.
                    if (ServerState.BalanceOfFortuneGames.Contains(game))
                    {
                        bonusOffer = OfferBonus(progress, game, total * FreeSpinsAwarded);
                    }
                    // The triggering payline among the spin's line results (line 0, no pay, the first three reels), in the games that a payline triggers.
                    if (!ScatterFreeSpinTrigger.Contains(game))
                    {
                        plw.AddRange(new long[] { 0, 0, 7 });
                    }
                    // The same three cells (reel, row: the middle row) as the scatter that the games' bonus symbols show.
                    scatter = new[] { new { Chips = 0, ReelRowsContributing = new[] { new[] { 0, 1 }, new[] { 1, 1 }, new[] { 2, 1 } } } };
                    reelSpinEvents.Add(new
                    {
                        FreeSpinsTriggeredInstant = new object[]
                        {
                            // The batch, as the games read it: the free spins each triggering payline awards.
                            new { PaylineIndexToNumFreeSpins = new[] { new[] { 0, FreeSpinsAwarded } }, RequiredWager = total, SampleCompliantFreeSpinWagers = new int[0] },
                        },
                    });
                }
            }

            var window = Window(reels, stops);
            var answer = new JObject
            {
                ["Common"] = JToken.FromObject(player.Common(State)),
                ["ReelIndex"] = JToken.FromObject(stops),
                ["ReelsBySymbolIndex"] = JToken.FromObject(window),
                ["FinalReelsBySymbolIndex"] = JToken.FromObject(window),
                ["ReelsBySymbolAuxInfo"] = JToken.FromObject(window.Select(column => column.Select(s => 0).ToArray()).ToArray()),
                ["PLW"] = JToken.FromObject(plw),
                // The spin's win over its wager (a free spin's: its batch's required wager).
                ["WinMultiple"] = (decimal)win / total,
                ["TransformSymbolIndexRemaps"] = new JArray(),
                ["TransformSymbolTargetIndex"] = 0,
                // What the Garvetra games' spin models read besides (none here but a free-spin trigger's scatter): symbol transforms, nudges, scatter and sparkle pays.
                ["TransformSymbolRemaps"] = new JArray(),
                ["PossibleSparkleTransformSymbolRemaps"] = new JArray(),
                ["PossibleWildNudge"] = new JArray(),
                ["PossibleSparkleNudge"] = new JArray(),
                ["PossibleScatterPayWin"] = scatter == null ? new JArray() : JToken.FromObject(scatter),
                ["SparklePLW"] = new JArray(),
                ["TotalPayout"] = win,
            };
            answer["ReelSpinEvents"] = JToken.FromObject(reelSpinEvents);
            if (!ServerState.GameNames.Contains(game, StringComparer.OrdinalIgnoreCase))
            {
                // A GameEngine2 game's spin metadata, which its model drops before each answer: symbols, wagers, celebration levels.
                answer["SymbolsAtIndexPosition"] = JToken.FromObject(ServerState.Symbols(game));
                answer["ValidPaylineWagers"] = JToken.FromObject(ServerState.LineBets.Where(b => b <= player.MaxLineBet).ToArray());
                answer["WinCelebrationThresholds"] = JToken.FromObject(new { Entries = CelebrationLevels(game) });
            }
            answer["SuperWinMultiplier"] = JToken.FromObject(superWinMultiplier);
            if (progressive != null)
            {
                answer["Progressive"] = JToken.FromObject(progressive);
            }
            if (string.Equals(game, "OpulentPhoenix", StringComparison.OrdinalIgnoreCase))
            {
                answer["PhoenixFeature"] = JToken.FromObject(PhoenixFeature(progress, game, window, free));
            }
            if (bonusOffer != null)
            {
                answer["BalanceOfFortuneAvailable"] = JToken.FromObject(bonusOffer);
            }
            return Response.Ok(answer);
        }

        /// <summary>
        /// Progressive games: a paid spin adds 1% of its wager to the game's jackpot and may show the
        /// jackpot symbol on each reel (one in five); on all five reels the jackpot is won, paid and
        /// reset. Answered as the spin's "Progressive" [{Active: [{PerReelRowNumbersContainingSymbols,
        /// OnWin: [{JackpotWinAmount}]}]}].
        /// </summary>
        private object[] Progressive(Player player, string game, long total, int reelCount)
        {
            string key = State.JackpotBalances.Keys.FirstOrDefault(k => k.Equals(game, StringComparison.OrdinalIgnoreCase));
            if (key == null)
            {
                return null;
            }
            State.JackpotBalances[key] += total / 100m;
            var rows = Enumerable.Range(0, reelCount)
                .Select(reel => State.Random.Next(5) == 0 ? new[] { State.Random.Next(Rows) } : new int[0])
                .ToArray();
            var onWin = new List<object>();
            if (rows.All(r => r.Length > 0))
            {
                decimal jackpot = State.JackpotBalances[key];
                player.Add("Credits", (long)jackpot, "ProgressiveJackpot");
                State.JackpotBalances[key] = 1000000m;
                onWin.Add(new { JackpotWinAmount = jackpot });
            }
            return new object[] { new { Active = new object[] { new { PerReelRowNumbersContainingSymbols = rows, OnWin = onWin } } } };
        }

        /// <summary>
        /// OpulentPhoenix's phoenixes: in free spins a reel that shows a SUN wakes its phoenix, which stays awake to
        /// the batch's end; a paid spin has none. Answered as {PhoenixEnables: [a flag a reel], Active}.
        /// </summary>
        private static object PhoenixFeature(GameProgress progress, string game, int[][] window, bool free)
        {
            int sun = Array.IndexOf(ServerState.Symbols(game), "SUN");
            if (!free || progress.PhoenixEnables == null || progress.PhoenixEnables.Length != window.Length)
            {
                progress.PhoenixEnables = new bool[window.Length];
            }
            if (free)
            {
                for (int reel = 0; reel < window.Length; reel++)
                {
                    progress.PhoenixEnables[reel] |= window[reel].Contains(sun);
                }
            }
            return new { PhoenixEnables = progress.PhoenixEnables, Active = progress.PhoenixEnables.Contains(true) };
        }

        /// <summary>The visible symbols (3 rows) of each reel from its stop.</summary>
        private static int[][] Window(int[][] reels, int[] stops)
        {
            return reels.Select((strip, reel) => Enumerable.Range(0, Rows).Select(row => strip[(stops[reel] + row) % strip.Length]).ToArray()).ToArray();
        }

        private static long[] Numbers(JToken token)
        {
            var array = token as JArray;
            return array == null ? new long[0] : array.Select(t => t.Value<long>()).ToArray();
        }

        // ---- Balance of Fortune ----

        /// <summary>
        /// CreateBalanceOfFortune: takes up the offered bonus: its money is drawn between the offer's
        /// bounds and comes with BasisFreeSpinCount free spins to play; answers BalanceClaimResult
        /// {Common, MoneyLeft}.
        /// </summary>
        private Response CreateBalanceOfFortune(Player player, GameProgress progress)
        {
            if (!progress.BonusOffered && !progress.BonusActive)
            {
                return Response.Error(403, "No Balance of Fortune offered");
            }
            if (!progress.BonusActive)
            {
                progress.BonusActive = true;
                progress.BonusOffered = false;
                long span = Math.Max(0, progress.BonusMaxChips - progress.BonusMinChips);
                progress.BonusMoneyLeft = progress.BonusMinChips + (long)(State.Random.NextDouble() * span);
                progress.BonusBasisFreeSpins = 5;
                progress.FreeSpinsRemaining = progress.BonusBasisFreeSpins;
                progress.FreeSpinsTotal = progress.BonusBasisFreeSpins;
                progress.AmountWonInBatch = 0;
            }
            return Response.Ok(new { Common = player.Common(State), MoneyLeft = progress.BonusMoneyLeft });
        }

        /// <summary>BalanceOfFortuneCashOutAndClear: pays the bonus money into credits and ends the bonus; answers BalanceClaimResult.</summary>
        private Response CashOut(Player player, GameProgress progress)
        {
            decimal money = progress.BonusActive ? progress.BonusMoneyLeft : 0m;
            if (!progress.BonusActive && progress.BonusOffered)
            {
                money = progress.BonusMinChips;
            }
            player.Add("Credits", (long)money, "BonusGame");
            progress.BonusActive = false;
            progress.BonusOffered = false;
            progress.InBonusScreen = false;
            progress.BonusMoneyLeft = 0;
            return Response.Ok(new { Common = player.Common(State), MoneyLeft = money });
        }

        /// <summary>BullMystery's bonus choice: ChooseFreeSpins gives the offered free spins, ChooseSuperSpins the super spins.</summary>
        private Response Choose(Player player, GameProgress progress, bool super)
        {
            if (!progress.BonusOffered)
            {
                return Response.Error(403, "No bonus choice offered");
            }
            progress.BonusOffered = false;
            progress.AmountWonInBatch = 0;
            if (progress.FreeSpinRequiredWager <= 0)
            {
                progress.FreeSpinRequiredWager = 30;
            }
            if (super)
            {
                progress.SuperSpinsRemaining = 5;
                progress.FreeSpinsTotal = 5;
            }
            else
            {
                progress.FreeSpinsRemaining = FreeSpinsAwarded;
                progress.FreeSpinsTotal = FreeSpinsAwarded;
            }
            return Response.Ok(new { Common = player.Common(State) });
        }
    }
}
