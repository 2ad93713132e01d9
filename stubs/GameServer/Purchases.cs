// Stands in for the game's backend: the store of the stand-in server (bundles, receipt validation,
// the post-purchase bonus wheel). A receipt pays only when it says it was paid (see Paid below);
// the billing stand-in never writes such a receipt, so only a test's own call reaches a payout.
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal sealed class Purchases
    {
        /// <summary>The purchase wheel's multipliers, one for each of the client wheel's ten wedges (BonusPurchaseWheel.NUM_SLICES).</summary>
        private static readonly int[] SpinMultipliers = { 1, 2, 2, 3, 3, 5, 2, 10, 2, 3 };

        private readonly Router router;

        public Purchases(Router router)
        {
            this.router = router;
        }

        private ServerState State { get { return router.State; } }

        public Response Handle(Request request)
        {
            return router.Authenticated(request, player =>
            {
                string action = request.Segments.Length > 1 ? request.Segments[1] : string.Empty;
                switch (action)
                {
                    case "bundles":
                        return Bundles(request);
                    case "apple":
                    case "google":
                    case "amazon":
                    case "facebook":
                        return Validate(request, player);
                    case "purchasespinapple":
                    case "purchasespingoogle":
                    case "purchasespinamazon":
                        return Spin(request, player);
                    case "claimpurchasespin":
                        if (player.PendingPurchaseSpin != null)
                        {
                            player.PendingPurchaseSpin.Claimed = true;
                        }
                        return Response.Ok(player.Common(State));
                    default:
                        return Router.NotFound(request);
                }
            });
        }

        /// <summary>
        /// gift/claim (POST {GiftingToken}): pays the chips of a gift that a purchase made (the token a friend's
        /// app request carries) to the player who collects it, once; answers Balances. A token that no purchase
        /// made or that was collected: 403.
        /// </summary>
        public Response Gift(Request request)
        {
            return router.Authenticated(request, player =>
            {
                var token = request.Field("GiftingToken");
                long credits;
                if (request.Segments.Length < 2 || !request.Segments[1].Equals("claim", StringComparison.OrdinalIgnoreCase))
                {
                    return Router.NotFound(request);
                }
                if (token == null || !State.Gifts.TryGetValue((string)token, out credits))
                {
                    return Response.Error(403, "No such gift, or it was collected");
                }
                State.Gifts.Remove((string)token);
                player.Add("Credits", credits, "Purchase");   // a friend's purchase made it (the client reads no other reason for it)
                return Response.Ok(player.Balances());
            });
        }

        /// <summary>purchase/bundles/store|offer|all (GET): StoreBundles {Store}, OfferBundles {Offer}, AllPurchaseBundles {Store, Offer}.</summary>
        private static Response Bundles(Request request)
        {
            string which = request.Segments.Length > 2 ? request.Segments[2] : "store";
            var store = ServerState.Bundles.Where(b => !b.Offer).Select(Bundle).ToList();
            var offer = ServerState.Bundles.Where(b => b.Offer).Select(Bundle).FirstOrDefault();
            switch (which)
            {
                case "store": return Response.Ok(new { Store = store });
                case "offer": return Response.Ok(new { Offer = offer });
                case "all": return Response.Ok(new { Store = store, Offer = offer });
                default: return Router.NotFound(request);
            }
        }

        private static object Bundle(BundleItem b)
        {
            return new
            {
                AnalyticsId = "bundle_" + b.Id,
                Type = b.Offer ? 4 : 1,
                Id = b.Id,
                CreditsTotal = b.CreditsTotal,
                BaseCredits = b.BaseCredits,
                BonusCreditsPercent = b.BonusPercent,
                Loyalty = b.Loyalty,
                DecorationType = b.Decoration != 0 ? b.Decoration : (short)(b.BonusPercent >= 50 ? 2 : b.BonusPercent > 0 ? 1 : 0),
                USDAmount = b.Usd,
                USDOriginalValue = b.Usd,
                SpinEnabled = b.Id >= 3 && !b.Offer,
                ExperienceMultiplierDuration = b.Offer ? "01:00:00" : null,
                OGUrl = (string)null,
            };
        }

        /// <summary>
        /// The receipt text of a purchase request: Apple PurchaseReceipt, Google Data (the store's
        /// "json"), Amazon receiptid or purchasetoken, Facebook the posted string itself.
        /// </summary>
        private static string ReceiptText(Request request)
        {
            foreach (var name in new[] { "PurchaseReceipt", "Data", "receiptid", "purchasetoken", "Receipt" })
            {
                var field = request.Field(name);
                if (field != null && field.Type == JTokenType.String)
                {
                    return (string)field;
                }
            }
            if (request.Json != null && request.Json.Type == JTokenType.String)
            {
                return (string)request.Json;
            }
            return request.Json is JObject ? null : request.Body;
        }

        /// <summary>
        /// A receipt counts as paid only when its text is a JSON object with "Paid": true; it names
        /// its bundle by "BundleId" (or a "ProductId"/"productId" ending in ".&lt;id&gt;"), and a
        /// "TransactionId" (or the whole text) makes it pay once. <see cref="StandInServer.PaidReceiptForTest"/>
        /// writes one.
        /// </summary>
        private static JObject Paid(string receipt)
        {
            if (string.IsNullOrEmpty(receipt))
            {
                return null;
            }
            JObject parsed;
            try
            {
                parsed = JToken.Parse(receipt) as JObject;
            }
            catch (JsonException)
            {
                return null;
            }
            if (parsed == null)
            {
                return null;
            }
            JToken paid;
            if (!parsed.TryGetValue("Paid", StringComparison.OrdinalIgnoreCase, out paid) || paid.Type != JTokenType.Boolean || !(bool)paid)
            {
                return null;
            }
            return parsed;
        }

        private static BundleItem BundleOf(JObject receipt)
        {
            JToken id;
            int bundleId = -1;
            if (receipt.TryGetValue("BundleId", StringComparison.OrdinalIgnoreCase, out id))
            {
                bundleId = id.Value<int>();
            }
            else if (receipt.TryGetValue("ProductId", StringComparison.OrdinalIgnoreCase, out id))
            {
                var text = (string)id ?? string.Empty;
                int.TryParse(text.Substring(text.LastIndexOf('.') + 1), out bundleId);
            }
            return ServerState.Bundles.FirstOrDefault(b => b.Id == bundleId);
        }

        /// <summary>
        /// purchase/apple|google|amazon|facebook (POST): validates the receipt. Not paid: 400. Paid
        /// twice: 403 "already been processed". Unknown bundle: 400. Paid: adds the bundle's chips and
        /// loyalty and answers PurchaseResponse (with a spin token for the bonus wheel where the
        /// bundle has one).
        /// </summary>
        private Response Validate(Request request, Player player)
        {
            var receipt = Paid(ReceiptText(request));
            if (receipt == null)
            {
                return Response.Error(400, "Receipt is not paid");
            }
            JToken transaction;
            string key = receipt.TryGetValue("TransactionId", StringComparison.OrdinalIgnoreCase, out transaction) ? (string)transaction : receipt.ToString(Formatting.None);
            if (State.ProcessedReceipts.Contains(key))
            {
                return Response.Error(403, "This receipt has already been processed");
            }
            var bundle = BundleOf(receipt);
            if (bundle == null)
            {
                return Response.Error(400, "Receipt names no known bundle");
            }
            State.ProcessedReceipts.Add(key);
            player.Add("Credits", bundle.CreditsTotal, "Purchase");
            player.Add("Loyalty", bundle.Loyalty, "Purchase");
            if (bundle.Offer)
            {
                player.ExperienceMultiplierUntil = DateTime.UtcNow.AddHours(1);
            }
            string spinToken = null;
            if (bundle.Id >= 3 && !bundle.Offer)
            {
                spinToken = State.NewToken();
                player.PendingPurchaseSpin = new PurchaseSpinRecord { BaseCredits = bundle.BaseCredits, Token = spinToken };
            }
            string giftToken = State.NewToken();
            State.Gifts[giftToken] = bundle.BaseCredits / 10;
            return Response.Ok(new
            {
                Balances = player.Balances(),
                Type = (short)(bundle.Offer ? 4 : 1),
                Id = (int)bundle.Id,
                BaseCredits = bundle.BaseCredits,
                BonusCreditsPercent = bundle.BonusPercent,
                USDAmount = bundle.Usd,
                GiftInfo = new { GiftingToken = giftToken, CreditsValue = State.Gifts[giftToken] },
                PurchaseSpinInfo = spinToken == null ? null : new { SpinToken = spinToken, Wedges = SpinMultipliers.Select(m => new { WedgeType = "Credits", Value = m }).ToList() },
                VipValueTotal = bundle.Usd,
                ExperienceMultiplierUntil = player.ExperienceMultiplierUntil,
            });
        }

        /// <summary>
        /// purchase/PurchaseSpinApple|Google|Amazon (POST): spins the post-purchase wheel for the spin
        /// token handed out with a paid purchase (EncryptedToken) and pays the multiplied chips;
        /// answers PurchasePackageSpin. A token already spun answers that result again with
        /// IsPreviousResult; no such token: 403.
        /// </summary>
        private Response Spin(Request request, Player player)
        {
            var spin = player.PendingPurchaseSpin;
            var token = request.Field("EncryptedToken");
            if (spin == null || token == null || (string)token != spin.Token)
            {
                return Response.Error(403, "No purchase spin for this token");
            }
            if (spin.Multiplier > 0)
            {
                return Response.Ok(SpinAnswer(player, true));
            }
            spin.Wedge = State.Random.Next(SpinMultipliers.Length);
            spin.Multiplier = SpinMultipliers[spin.Wedge];
            player.Add("Credits", spin.BaseCredits * (spin.Multiplier - 1), "Purchase");
            return Response.Ok(SpinAnswer(player, false));
        }

        private static object SpinAnswer(Player player, bool previous)
        {
            var spin = player.PendingPurchaseSpin;
            return new
            {
                Balances = player.Balances(),
                PurchaseWheel = new
                {
                    BroughtToYouBy = string.Empty,
                    SelectedWedgeIndex = spin.Wedge,
                    Wedges = SpinMultipliers.Select(m => new { WedgeType = "Credits", Value = (decimal)m }).ToList(),
                },
                PurchaseWheelResult = new
                {
                    SpinMultiplier = spin.Multiplier,
                    TotalCreditsGained = spin.BaseCredits * spin.Multiplier,
                    SpinCreditsGained = spin.BaseCredits * (spin.Multiplier - 1),
                },
                IsPreviousResult = previous,
            };
        }
    }
}
