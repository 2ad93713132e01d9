// Stands in for the game's backend: the games around the slots in the stand-in server: bingo
// (balls collected per spin, play, prize), the Mega Lucky Machines (paid with premium), and the
// adventure quest's progress that spins move.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal sealed class MetaGames
    {
        private const int BingoDrawThreshold = 5;
        private const int BingoHopperMax = 30;
        private const int BingosToComplete = 1;
        private const decimal BingoPrize = 25m;

        private static readonly string[] MachineSymbols = { "SingleSingleSingle", "StackSingleSingle", "StackStackSingle", "StackStackStack" };
        private static readonly int[] MachineMultipliers = { 1, 2, 5, 20 };

        private readonly Router router;
        private readonly DateTime adventureEnds = DateTime.UtcNow.AddDays(14);

        public MetaGames(Router router)
        {
            this.router = router;
        }

        private ServerState State { get { return router.State; } }

        // ---- bingo ----

        public void EnsureBingoCard(Player player)
        {
            if (player.BingoCard != null)
            {
                return;
            }
            var card = new List<int>();
            for (int column = 0; column < 5; column++)
            {
                var numbers = Enumerable.Range(column * 15 + 1, 15).OrderBy(n => State.Random.Next()).Take(5);
                card.AddRange(numbers);
            }
            player.BingoCard = card;
            player.BingoCollected = new List<int>();
            player.BingoHopper = new List<int>();
        }

        /// <summary>
        /// bingo (GET): the player's BingoState (card, numbers daubed, balls in the hopper). bingo
        /// (POST): plays the hopper once it holds DrawThreshold balls (fewer: 403): daubs its balls,
        /// and when the card has a bingo pays the premium prize (PremiumAwardedAmount) and deals a
        /// new card.
        /// </summary>
        public Response Bingo(Request request)
        {
            return router.Authenticated(request, player =>
            {
                EnsureBingoCard(player);
                decimal? awarded = null;
                if (request.Method == "POST")
                {
                    if (player.BingoHopper.Count < BingoDrawThreshold)
                    {
                        return Response.Error(403, "Not enough bingo balls to play");
                    }
                    player.BingoCollected.AddRange(player.BingoHopper.Where(ball => player.BingoCard.Contains(ball)));
                    player.BingoHopper.Clear();
                    if (CountBingos(player) >= BingosToComplete)
                    {
                        awarded = BingoPrize;
                        player.Add("Premium", (long)BingoPrize, "Unknown");
                        player.BingoCard = null;
                        EnsureBingoCard(player);
                    }
                }
                else if (request.Method != "GET")
                {
                    return Response.Error(405, "Bingo takes GET or POST");
                }
                JObject state = JObject.FromObject(new
                {
                    EndDate = adventureEnds,
                    BingoType = "Standard",
                    PromoSetting = "Default",
                    BingosToComplete = BingosToComplete,
                    DrawThreshold = BingoDrawThreshold,
                    MinBetTier = 1,
                    EstimatedPremiumAward = BingoPrize,
                    GamesWhiteList = ServerState.GameNames.ToList(),
                    BingoCard = player.BingoCard,
                    CollectedNumbers = player.BingoCollected,
                    HopperContent = player.BingoHopper,
                });
                // The award is sent only when a play won one.
                if (awarded != null) state["PremiumAwardedAmount"] = awarded;
                return Response.Ok(state);
            });
        }

        private static int CountBingos(Player player)
        {
            // Card entries are grouped by column (5 per column); the centre is free.
            Func<int, int, bool> daubed = (column, row) =>
                (column == 2 && row == 2) || player.BingoCollected.Contains(player.BingoCard[column * 5 + row]);
            int bingos = 0;
            for (int i = 0; i < 5; i++)
            {
                if (Enumerable.Range(0, 5).All(row => daubed(i, row))) bingos++;
                if (Enumerable.Range(0, 5).All(column => daubed(column, i))) bingos++;
            }
            if (Enumerable.Range(0, 5).All(k => daubed(k, k))) bingos++;
            if (Enumerable.Range(0, 5).All(k => daubed(k, 4 - k))) bingos++;
            return bingos;
        }

        /// <summary>A paid spin draws one bingo ball into the hopper (Common.BingoPerSpinState).</summary>
        public void OnSpin(Player player)
        {
            EnsureBingoCard(player);
            if (player.BingoHopper.Count < BingoHopperMax)
            {
                var free = Enumerable.Range(1, 75).Where(n => !player.BingoHopper.Contains(n) && !player.BingoCollected.Contains(n)).ToList();
                if (free.Count > 0)
                {
                    player.BingoHopper.Add(free[State.Random.Next(free.Count)]);
                }
            }
            player.PendingBingoPerSpin = new { EstimatedPremiumAward = BingoPrize, HopperContent = player.BingoHopper.ToList() };
        }

        // ---- mega lucky machines ----

        /// <summary>
        /// megaluckymachine{,2,3}/getstate (GET): {PremiumCostPerSpin}. .../spin (POST {PremiumSpent}):
        /// takes the premium (too little: 403), draws a prize type (Credits, XP, Premium) and symbol
        /// line, pays it, answers {Type, Symbol, Value, Common}.
        /// </summary>
        public Response MegaLuckyMachine(Request request)
        {
            return router.Authenticated(request, player =>
            {
                string machine = request.Segments[0];
                int cost = machine.EndsWith("3") ? 3 : machine.EndsWith("2") ? 2 : 1;
                string action = request.Segments.Length > 1 ? request.Segments[1] : string.Empty;
                if (action == "getstate" || action == "state")
                {
                    return Response.Ok(new { PremiumCostPerSpin = cost });
                }
                if (action != "spin")
                {
                    return Router.NotFound(request);
                }
                var spentToken = request.Field("PremiumSpent");
                int spent = spentToken == null ? cost : Math.Max(cost, spentToken.Value<int>());
                if (player.Premium < spent)
                {
                    return Response.Error(403, "Not enough premium for this machine");
                }
                string reason = machine.EndsWith("2") ? "MegaLuckyMachine2" : "MegaLuckyMachine";
                player.Add("Premium", -spent, reason);
                int roll = State.Random.Next(100);
                int symbol = roll < 55 ? 0 : roll < 80 ? 1 : roll < 95 ? 2 : 3;
                int typeRoll = State.Random.Next(10);
                string type = typeRoll < 6 ? "Credits" : typeRoll < 9 ? "XP" : "Premium";
                long value;
                switch (type)
                {
                    case "Credits":
                        value = 20000L * spent * MachineMultipliers[symbol];
                        player.Add("Credits", value, reason);
                        break;
                    case "XP":
                        value = 2000L * spent * MachineMultipliers[symbol];
                        player.Add("Experience", value, reason);
                        break;
                    default:
                        value = (long)spent * MachineMultipliers[symbol];
                        player.Add("Premium", value, reason);
                        break;
                }
                return Response.Ok(new { Type = type, Symbol = MachineSymbols[symbol], Value = value, Common = player.Common(State) });
            });
        }

        // ---- adventure ----

        private static string GoalType(int node)
        {
            return node % 2 == 0 ? "DoSpins" : "Wins";
        }

        private long GoalTarget(int stage, int node)
        {
            return State.AdventureGoals[stage][node];
        }

        /// <summary>AdventureStateDTO: where the player stands in the one adventure the stand-in runs.</summary>
        public object AdventureState(Player player)
        {
            return new
            {
                Id = "StandInAdventure",
                EndDateTime = adventureEnds,
                Complete = player.AdventureComplete,
                PossibleStageState = player.AdventureComplete ? null : new
                {
                    CurrentStageIndex = player.AdventureStage,
                    StageCount = State.AdventureGoals.Length,
                    CurrentNodeIndex = player.AdventureNode,
                    StageNodeCount = State.AdventureGoals[player.AdventureStage].Length,
                    CurrentNodeState = new
                    {
                        Id = "stage" + player.AdventureStage + "-node" + player.AdventureNode,
                        MinimumPaylineWager = 1,
                        GoalType = GoalType(player.AdventureNode),
                        NodeProgress = NodeProgress(player),
                    },
                },
            };
        }

        private object NodeProgress(Player player)
        {
            long target = GoalTarget(player.AdventureStage, player.AdventureNode);
            return new { Complete = player.AdventureAccrued >= target, GoalAccrued = Math.Min(player.AdventureAccrued, target), GoalTarget = target };
        }

        /// <summary>
        /// A paid spin moves the current node (DoSpins: every spin; Wins: spins that win); a node
        /// reaching its target pays its credits and moves on (Common.AdventureCommon).
        /// </summary>
        public void OnSpin(Player player, long wagerPerLine, long win)
        {
            if (player.AdventureComplete || wagerPerLine < 1)
            {
                return;
            }
            if (GoalType(player.AdventureNode) == "DoSpins" || win > 0)
            {
                player.AdventureAccrued++;
            }
            var progress = NodeProgress(player);
            object collect = null;
            if (player.AdventureAccrued >= GoalTarget(player.AdventureStage, player.AdventureNode))
            {
                long credits = 5000L * (player.AdventureStage + 1) * (player.AdventureNode + 1);
                player.Add("Credits", credits, "Adventure");
                bool stageComplete = player.AdventureNode + 1 >= State.AdventureGoals[player.AdventureStage].Length;
                player.AdventureAccrued = 0;
                player.AdventureNode = stageComplete ? 0 : player.AdventureNode + 1;
                if (stageComplete)
                {
                    player.AdventureStage++;
                    player.AdventureComplete = player.AdventureStage >= State.AdventureGoals.Length;
                }
                collect = new
                {
                    CreditsCollected = credits,
                    StageComplete = stageComplete,
                    AdventureComplete = player.AdventureComplete,
                    NewState = AdventureState(player),
                };
            }
            player.PendingAdventure = new { PossibleNodeProgress = progress, PossibleCollect = collect };
        }
    }
}
