// Stands in for the game's backend: the rewards of the stand-in server (a small catalogue bought
// with loyalty points, partner limits, the player's wallet, cancel with refund).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal sealed class Rewards
    {
        private const int PartnerSlotLimit = 2;
        private readonly Router router;
        private readonly Dictionary<int, int?> remaining;
        private int nextTransactionId = 5000;

        public Rewards(Router router)
        {
            this.router = router;
            remaining = ServerState.RewardCatalogue.ToDictionary(r => r.Id, r => r.Quantity);
        }

        /// <summary>
        /// rewards/properties, rewards/available[/id], rewards/restrictions, rewards/purchased (GET);
        /// rewards/purchase (POST {RewardId, FirstName, LastName, Email}); rewards/purchased/{id}
        /// (DELETE: cancel, answers the refunded loyalty as a bare number).
        /// </summary>
        public Response Handle(Request request)
        {
            return router.Authenticated(request, player =>
            {
                string action = request.Segments.Length > 1 ? request.Segments[1] : string.Empty;
                switch (action)
                {
                    case "properties":
                        return Response.Ok(ServerState.RewardCatalogue.Select(r => r.PropertyId).Distinct().Select(id => new
                        {
                            Id = id,
                            PropertyImageUrl = router.Server.BaseUrl + "assets/rewards/property_" + id + ".png",
                            LogoImageUrl = router.Server.BaseUrl + "assets/rewards/logo_" + id + ".png",
                        }).ToList());
                    case "available":
                        if (request.Segments.Length > 2)
                        {
                            int id;
                            var item = int.TryParse(request.Segments[2], out id) ? ServerState.RewardCatalogue.FirstOrDefault(r => r.Id == id) : null;
                            return item == null ? Router.NotFound(request) : Response.Ok(Details(item));
                        }
                        return Response.Ok(ServerState.RewardCatalogue.Select(Available).ToList());
                    case "restrictions":
                        return Response.Ok(ServerState.RewardCatalogue.Select(r => r.PartnerId).Distinct().Select(partner => Restriction(player, partner)).ToList());
                    case "purchase":
                        return Purchase(request, player);
                    case "purchased":
                        if (request.Segments.Length > 2 && request.Method == "DELETE")
                        {
                            return Cancel(request, player);
                        }
                        return Response.Ok(player.PurchasedRewards.Where(p => !p.Canceled).Select(Purchased).ToList());
                    default:
                        return Router.NotFound(request);
                }
            });
        }

        private object Available(RewardItem r)
        {
            return new
            {
                Id = r.Id,
                TypeId = r.TypeId,
                PropertyId = r.PropertyId,
                Name = r.Name,
                NameShort = r.Name,
                PartnerName = "Partner " + r.PartnerId,
                PropertyName = "Property " + r.PropertyId,
                ImageThumbUrl = router.Server.BaseUrl + "assets/rewards/reward_" + r.Id + ".png",
                Value = r.Value,
                Featured = r.Id == 101,
                QuantityRemaining = remaining[r.Id],
                IsQuantityLimitedByDailyLimit = false,
            };
        }

        private object Details(RewardItem r)
        {
            return new
            {
                Id = r.Id,
                TypeId = r.TypeId,
                PropertyId = r.PropertyId,
                Name = r.Name,
                NameShort = r.Name,
                PartnerName = "Partner " + r.PartnerId,
                PropertyName = "Property " + r.PropertyId,
                ImageThumbUrl = router.Server.BaseUrl + "assets/rewards/reward_" + r.Id + ".png",
                Value = r.Value,
                Featured = r.Id == 101,
                QuantityRemaining = remaining[r.Id],
                IsQuantityLimitedByDailyLimit = false,
                Description = r.Name + " at Property " + r.PropertyId,
                Details = "Bought with loyalty points.",
                LocationName = "Property " + r.PropertyId,
                OutletName = "Outlet " + r.PropertyId,
                LinkUrl = string.Empty,
                LinkLabel = string.Empty,
                LinkDescription = string.Empty,
                RedemptionEndDate = DateTime.UtcNow.AddDays(90),
                RedemptionInstructionsSummary = "Show the code at the outlet.",
                TermsAndConditionsExtended = "Stand-in terms.",
                DurationDays = 30,
                NonRefundable = r.TypeId == 7,
                PlayerLimit = r.PartnerId == 1 ? PartnerSlotLimit : 0,
                UnlockLevel = (int?)null,
            };
        }

        private object Restriction(Player player, int partner)
        {
            bool limited = partner == 1;
            int occupied = player.PurchasedRewards.Count(p => !p.Canceled && PartnerOf(p.RewardId) == partner);
            return new
            {
                PartnerId = partner,
                PartnerName = "Partner " + partner,
                CooldownDurationDays = limited ? 30 : 0,
                SlotTotalCount = limited ? PartnerSlotLimit : -1,
                SlotOccupiedCount = occupied,
                SlotCooldownCount = 0,
            };
        }

        private static int PartnerOf(int rewardId)
        {
            var item = ServerState.RewardCatalogue.FirstOrDefault(r => r.Id == rewardId);
            return item == null ? 0 : item.PartnerId;
        }

        private Response Purchase(Request request, Player player)
        {
            var idToken = request.Field("RewardId");
            int rewardId = idToken == null ? 0 : idToken.Value<int>();
            var item = ServerState.RewardCatalogue.FirstOrDefault(r => r.Id == rewardId);
            if (item == null)
            {
                return Router.NotFound(request);
            }
            if (remaining[item.Id].HasValue && remaining[item.Id].Value <= 0)
            {
                return PurchaseError(quantity: true);
            }
            if (player.Loyalty < item.Value)
            {
                return PurchaseError(loyalty: true);
            }
            if (item.PartnerId == 1 && player.PurchasedRewards.Count(p => !p.Canceled && PartnerOf(p.RewardId) == 1) >= PartnerSlotLimit)
            {
                return PurchaseError(restricted: true);
            }
            player.Add("Loyalty", -(long)item.Value, "Unknown");
            if (remaining[item.Id].HasValue)
            {
                remaining[item.Id] = remaining[item.Id].Value - 1;
            }
            var record = new PurchasedRewardRecord
            {
                TransactionId = nextTransactionId++,
                RewardId = item.Id,
                Cost = item.Value,
                RedemptionCode = "SI" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant(),
                Expires = DateTime.UtcNow.AddDays(30),
                FirstName = (string)request.Field("FirstName"),
                LastName = (string)request.Field("LastName"),
                Email = (string)request.Field("Email"),
            };
            player.PurchasedRewards.Add(record);
            return Response.Ok(Purchased(record));
        }

        private static Response PurchaseError(bool loyalty = false, bool quantity = false, bool restricted = false, bool playerLimit = false)
        {
            return Response.Json(400, new
            {
                DailyLimitReached = false,
                DuplicatePlayerEmail = false,
                InsufficientLoyalty = loyalty,
                NextRoomReservationDate = (DateTime?)null,
                PlayerLimitReached = playerLimit,
                PlayerRoomLimitReached = false,
                PurchaseRestricted = restricted,
                RewardQuantityReached = quantity,
                Message = "Reward purchase refused",
                SessionAcquiredElsewhere = false,
                UpgradeRequired = false,
            });
        }

        private Response Cancel(Request request, Player player)
        {
            int transactionId;
            var record = int.TryParse(request.Segments[2], out transactionId)
                ? player.PurchasedRewards.FirstOrDefault(p => p.TransactionId == transactionId && !p.Canceled)
                : null;
            if (record == null)
            {
                return Router.NotFound(request);
            }
            var item = ServerState.RewardCatalogue.First(r => r.Id == record.RewardId);
            if (item.TypeId == 7)
            {
                return PurchaseError(playerLimit: true);
            }
            record.Canceled = true;
            if (remaining[item.Id].HasValue)
            {
                remaining[item.Id] = remaining[item.Id].Value + 1;
            }
            player.Add("Loyalty", (long)record.Cost, "Unknown");
            return Response.Ok(record.Cost);
        }

        private static object Purchased(PurchasedRewardRecord p)
        {
            var item = ServerState.RewardCatalogue.First(r => r.Id == p.RewardId);
            return new
            {
                TypeId = item.TypeId,
                TransactionId = p.TransactionId,
                Name = item.Name,
                NameShort = item.Name,
                Description = item.Name + " at Property " + item.PropertyId,
                LocationName = "Property " + item.PropertyId,
                PropertyName = "Property " + item.PropertyId,
                OutletName = "Outlet " + item.PropertyId,
                ImageThumbUrl = string.Empty,
                LinkUrl = string.Empty,
                LinkLabel = string.Empty,
                LinkDescription = string.Empty,
                Status = p.Canceled ? 3 : 1,
                Cost = p.Cost,
                RedemptionCode = p.RedemptionCode,
                Expires = p.Expires.ToString("o"),
                UserCanCancel = item.TypeId != 7 && !p.Canceled,
                RedemptionHours = "9am - 9pm",
                RedemptionInstructionsExtended = "Show the code at the outlet.",
                RedemptionPhone = "555-0100",
                RefundPolicy = item.TypeId == 7 ? "Non-refundable" : "Refundable until used",
                TermsAndConditionsExtended = "Stand-in terms.",
                IsReserved = !p.Canceled,
                IsRedeemed = false,
                IsExpired = false,
                IsRefunded = p.Canceled,
                IsCanceled = p.Canceled,
            };
        }
    }
}
