// Stands in for the game's backend: the timed and free bonuses of the stand-in server (hourly
// bonus, daily bonus wheel, coupons, video and rating bonus), each paid from the player's timers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GameServer
{
    internal sealed class Bonuses
    {
        private static readonly TimeSpan HourlyInterval = TimeSpan.FromHours(1);
        private static readonly TimeSpan DailyInterval = TimeSpan.FromHours(24);
        private static readonly TimeSpan VideoInterval = TimeSpan.FromMinutes(30);
        private static readonly Regex CouponFormat = new Regex("^[A-Za-z0-9]{4,20}$");

        /// <summary>The daily wheel (BonusWheel.Wedges): type and value of each of the client wheel's ten wedges.</summary>
        private static readonly KeyValuePair<string, long>[] Wedges =
        {
            new KeyValuePair<string, long>("Credits", 5000),
            new KeyValuePair<string, long>("Credits", 10000),
            new KeyValuePair<string, long>("Loyalty", 5),
            new KeyValuePair<string, long>("Credits", 25000),
            new KeyValuePair<string, long>("Credits", 50000),
            new KeyValuePair<string, long>("Premium", 2),
            new KeyValuePair<string, long>("Credits", 100000),
            new KeyValuePair<string, long>("Loyalty", 10),
            new KeyValuePair<string, long>("Credits", 15000),
            new KeyValuePair<string, long>("Credits", 250000),
        };

        private readonly Router router;

        public Bonuses(Router router)
        {
            this.router = router;
        }

        private ServerState State { get { return router.State; } }

        /// <summary>
        /// hourlybonus/collect (POST): pays the hourly chips once the timer has run out and restarts
        /// it; answers HourlyBonusCollectResponse. Too early: 403. hourlybonus/CheatForceCollect runs
        /// the timer out.
        /// </summary>
        public Response HourlyBonus(Request request)
        {
            return router.Authenticated(request, player =>
            {
                string action = request.Segments.Length > 1 ? request.Segments[1] : string.Empty;
                if (action == "cheatforcecollect")
                {
                    player.NextHourlyBonusAt = DateTime.UtcNow;
                    return Response.Ok(new { NextHourlyBonusCollectAt = player.NextHourlyBonusAt });
                }
                if (action != "collect")
                {
                    return Router.NotFound(request);
                }
                var now = DateTime.UtcNow;
                if (now < player.NextHourlyBonusAt)
                {
                    return Response.Error(403, "Hourly bonus is not ready until " + player.NextHourlyBonusAt.ToString("o"));
                }
                long credits = 2000 + 200L * player.Level;
                player.Add("Credits", credits, "HourlyBonus");
                player.NextHourlyBonusAt = now + HourlyInterval;
                return Response.Ok(new
                {
                    Common = player.Common(State),
                    CreditsCollected = credits,
                    PremiumCollected = 0,
                    NextHourlyBonusCollectAt = player.NextHourlyBonusAt,
                });
            });
        }

        /// <summary>
        /// dailybonuschest/activate (POST): once a day, opens a chest of chips and keeps it unclaimed; a chest still
        /// unclaimed is answered again with isPreviousResult; too early: 403. dailybonuschest/claim (POST) pays the
        /// unclaimed chest and answers Common.
        /// </summary>
        public Response DailyBonusChest(Request request)
        {
            return router.Authenticated(request, player =>
            {
                string action = request.Segments.Length > 1 ? request.Segments[1] : string.Empty;
                var now = DateTime.UtcNow;
                if (action == "claim")
                {
                    if (player.UnclaimedChestCredits.HasValue)
                    {
                        player.Add("Credits", player.UnclaimedChestCredits.Value, "DailyBonusChest");
                        player.UnclaimedChestCredits = null;
                    }
                    return Response.Ok(player.Common(State));
                }
                if (action != "activate")
                {
                    return Router.NotFound(request);
                }
                bool previous = player.UnclaimedChestCredits.HasValue;
                if (!previous)
                {
                    if (now < player.NextDailyBonusChestAt)
                    {
                        return Response.Error(403, "Daily bonus chest is not ready until " + player.NextDailyBonusChestAt.ToString("o"));
                    }
                    player.NextDailyBonusChestAt = now + DailyInterval;
                    player.UnclaimedChestCredits = Wedges.Where(w => w.Key == "Credits").ElementAt(State.Random.Next(7)).Value;
                }
                return Response.Ok(new
                {
                    Common = player.Common(State),
                    isPreviousResult = previous,
                    nextBonusChestAt = player.NextDailyBonusChestAt,
                    AType = "Credits",
                    value = player.UnclaimedChestCredits.Value,
                });
            });
        }

        /// <summary>
        /// dailybonus/spin (POST): once a day, spins the wheel (days in a row and VIP add to it) and
        /// keeps the result unclaimed; a result still unclaimed is answered again with
        /// IsPreviousResult; too early: 403. dailybonus/claim (POST) pays the unclaimed result and
        /// answers Common.
        /// </summary>
        public Response DailyBonus(Request request)
        {
            return router.Authenticated(request, player =>
            {
                string action = request.Segments.Length > 1 ? request.Segments[1] : string.Empty;
                var now = DateTime.UtcNow;
                if (action == "claim")
                {
                    var unclaimed = player.UnclaimedDailyBonus;
                    if (unclaimed != null)
                    {
                        player.Add(unclaimed.Type, unclaimed.Total, "DailyBonus");
                        player.UnclaimedDailyBonus = null;
                    }
                    return Response.Ok(player.Common(State));
                }
                if (action != "spin")
                {
                    return Router.NotFound(request);
                }
                bool previous = player.UnclaimedDailyBonus != null;
                if (!previous)
                {
                    if (now < player.NextDailyBonusAt)
                    {
                        return Response.Error(403, "Daily bonus is not ready until " + player.NextDailyBonusAt.ToString("o"));
                    }
                    player.DaysInARow = player.LastDailyBonusAt.HasValue && now - player.LastDailyBonusAt.Value < DailyInterval + DailyInterval
                        ? Math.Min(player.DaysInARow + 1, 7)
                        : 1;
                    player.LastDailyBonusAt = now;
                    player.NextDailyBonusAt = now + DailyInterval;
                    int wedge = State.Random.Next(Wedges.Length);
                    var result = new DailyWheelResult
                    {
                        Type = Wedges[wedge].Key,
                        Value = Wedges[wedge].Value,
                        WedgeIndex = wedge,
                        DaysInARow = player.DaysInARow,
                        DaysInARowMultiplier = 1m + 0.1m * (player.DaysInARow - 1),
                        VipLevel = player.Level / 10,
                        VipPercent = 5m * (player.Level / 10),
                        SpunAt = now,
                    };
                    result.DaysInARowValue = (long)(result.Value * result.DaysInARowMultiplier) - result.Value;
                    result.VipValue = (long)((result.Value + result.DaysInARowValue) * result.VipPercent / 100m);
                    result.Total = result.Value + result.DaysInARowValue + result.VipValue;
                    player.UnclaimedDailyBonus = result;
                }
                var r = player.UnclaimedDailyBonus;
                return Response.Ok(new
                {
                    BonusWheel = new
                    {
                        BroughtToYouBy = string.Empty,
                        SelectedWedgeIndex = r.WedgeIndex,
                        Wedges = Wedges.Select(w => new { WedgeType = w.Key, Value = w.Value }).ToArray(),
                    },
                    BonusWheelResult = new
                    {
                        SpinResultType = r.Type,
                        SpinResultsValue = r.Value,
                        DaysInARow = r.DaysInARow,
                        DaysInARowMultiplier = r.DaysInARowMultiplier,
                        DaysInARowValue = r.DaysInARowValue,
                        VIPBonusLevel = r.VipLevel,
                        VIPBonusPercentAdd = r.VipPercent,
                        VIPBonusValue = r.VipValue,
                        TotalBonus = r.Total,
                        VIPBonusColor = string.Empty,
                    },
                    Common = player.Common(State),
                    IsPreviousResult = previous,
                    NextDailyBonusWheelAt = player.NextDailyBonusAt.ToString("o"),
                });
            });
        }

        /// <summary>
        /// coupon/&lt;code&gt;/analytics (POST): redeems a known coupon once per player and answers
        /// CouponRedemption; a malformed or unknown code, an expired one or a second redemption
        /// answer 400 with CouponRedemptionErrorResponse flags.
        /// </summary>
        public Response Coupon(Request request)
        {
            return router.Authenticated(request, player =>
            {
                if (request.Segments.Length < 2)
                {
                    return Router.NotFound(request);
                }
                string code = request.Segments[1];
                long credits;
                if (!CouponFormat.IsMatch(code) || (!State.Coupons.TryGetValue(code, out credits) && !State.ExpiredCoupons.Contains(code)))
                {
                    return CouponError(unknown: true);
                }
                if (State.ExpiredCoupons.Contains(code))
                {
                    return CouponError(expired: true);
                }
                if (player.RedeemedCoupons.Contains(code))
                {
                    return CouponError(already: true);
                }
                player.RedeemedCoupons.Add(code);
                player.Add("Credits", credits, "Coupon");
                return Response.Ok(new
                {
                    Balance = player.Balances(),
                    KontagentST1 = "Coupon",
                    KontagentST2 = code.ToUpperInvariant(),
                    KontagentST3 = credits.ToString(),
                    KontagentTrackingCode = Guid.NewGuid().ToString("N").Substring(0, 16),
                    KontagentType = "coupon",
                });
            });
        }

        private static Response CouponError(bool unknown = false, bool expired = false, bool already = false)
        {
            return Response.Json(400, new
            {
                AlreadyRedeemed = already,
                CouponExpired = expired,
                CouponLimitReached = false,
                CouponUnknown = unknown,
                ApplicationMismatch = false,
                Message = "Coupon refused",
                SessionAcquiredElsewhere = false,
                UpgradeRequired = false,
            });
        }

        /// <summary>
        /// videobonus/video (POST): pays the video bonus once its timer ran out (RecurringBonusResult
        /// with the next time); too early: 403. videobonus/rating (POST): the one-off rating bonus
        /// (Balances); a second time: 403.
        /// </summary>
        public Response VideoBonus(Request request)
        {
            return router.Authenticated(request, player =>
            {
                string action = request.Segments.Length > 1 ? request.Segments[1] : string.Empty;
                var now = DateTime.UtcNow;
                if (action == "rating")
                {
                    if (player.RatingBonusCollected)
                    {
                        return Response.Error(403, "Rating bonus already collected");
                    }
                    player.RatingBonusCollected = true;
                    player.Add("Credits", 10000, "RatingBonus");
                    return Response.Ok(player.Balances());
                }
                if (action != "video")
                {
                    return Router.NotFound(request);
                }
                if (now < player.NextVideoBonusAt)
                {
                    return Response.Error(403, "Video bonus is not ready until " + player.NextVideoBonusAt.ToString("o"));
                }
                player.Add("Credits", 1000L * player.Level, "VideoBonus");
                player.NextVideoBonusAt = now + VideoInterval;
                return Response.Ok(new { Balances = player.Balances(), NextCollectAt = player.NextVideoBonusAt });
            });
        }
    }
}
