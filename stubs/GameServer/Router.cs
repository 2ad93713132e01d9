// Stands in for the game's backend: the one router of the stand-in server. It maps each path the
// index names to its handler, works out the player from the request's credentials, and serves
// the account calls (index, users, credentials, startup, device info, heartbeat, logout,
// balances, progressives) and the asset folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal sealed class Router
    {
        private readonly StandInServer server;
        private readonly ServerState state;
        private readonly Dictionary<string, Func<Request, Response>> routes;
        private readonly Bonuses bonuses;
        private readonly Purchases purchases;
        private readonly Rewards rewards;
        private readonly MetaGames metaGames;
        private readonly Slots slots;

        public Router(StandInServer server)
        {
            this.server = server;
            state = server.State;
            bonuses = new Bonuses(this);
            purchases = new Purchases(this);
            rewards = new Rewards(this);
            metaGames = new MetaGames(this);
            slots = new Slots(this);
            routes = new Dictionary<string, Func<Request, Response>>(StringComparer.OrdinalIgnoreCase)
            {
                { "index", Index },
                { "users", Users },
                { "credentials", Credentials },
                { "startup", Startup },
                { "deviceinfo", r => Authenticated(r, p => Response.Ok(new { })) },
                { "heartbeat", r => Authenticated(r, p => Response.Ok(new { ServerTime = DateTime.UtcNow })) },
                { "logout", r => Authenticated(r, p => Response.Ok(new { })) },
                { "reset", Reset },
                { "balances", r => Authenticated(r, p => Response.Ok(p.Balances())) },
                { "progressives", r => Authenticated(r, p => Response.Ok(state.Jackpots())) },
                { "hourlybonus", bonuses.HourlyBonus },
                { "dailybonus", bonuses.DailyBonus },
                { "dailybonuschest", bonuses.DailyBonusChest },
                { "coupon", bonuses.Coupon },
                { "videobonus", bonuses.VideoBonus },
                { "purchase", purchases.Handle },
                { "gift", purchases.Gift },
                { "rewards", rewards.Handle },
                { "bingo", metaGames.Bingo },
                { "megaluckymachine", metaGames.MegaLuckyMachine },
                { "megaluckymachine2", metaGames.MegaLuckyMachine },
                { "megaluckymachine3", metaGames.MegaLuckyMachine },
                { "games", slots.Handle },
                { "assets", Assets },
            };
        }

        public ServerState State { get { return state; } }

        public MetaGames Meta { get { return metaGames; } }

        public StandInServer Server { get { return server; } }

        public Response Handle(Request request)
        {
            if (server.MinimumClientVersion != null && OlderThan(request.Header("X-Client-Version"), server.MinimumClientVersion))
            {
                return Response.Json(403, new { Message = "Upgrade required", SessionAcquiredElsewhere = false, UpgradeRequired = true });
            }
            Func<Request, Response> route;
            if (request.Segments.Length == 0 || !routes.TryGetValue(request.Segments[0], out route))
            {
                return NotFound(request);
            }
            try
            {
                return route(request);
            }
            catch (Exception e)
            {
                return Response.Error(500, "Stand-in server error: " + e.Message);
            }
        }

        private static bool OlderThan(string version, string minimum)
        {
            Version have;
            Version need;
            return Version.TryParse(version ?? string.Empty, out have) && Version.TryParse(minimum, out need) && have < need;
        }

        public static Response NotFound(Request request)
        {
            return Response.Error(404, "No such path: " + request.Path);
        }

        /// <summary>Runs the handler for the player the request's credentials name; 401 when none does.</summary>
        public Response Authenticated(Request request, Func<Player, Response> handler)
        {
            var player = FindPlayer(request);
            if (player == null)
            {
                string auth = request.Header("Authorization") ?? string.Empty;
                if (state.Players.Any(p => p.RetiredTokens.Any(t => auth.EndsWith(" " + t, StringComparison.Ordinal))))
                {
                    // The token was replaced by a later startup of the same account elsewhere.
                    return Response.Json(409, new { Message = "Session acquired elsewhere", SessionAcquiredElsewhere = true, UpgradeRequired = false });
                }
                return Response.Error(401, "Unknown or missing credentials");
            }
            player.BeginRequest();
            return handler(player);
        }

        /// <summary>
        /// Finds the player from whatever credentials the request carries: the startup's access
        /// token, a device account id (plain, "id:password", or Basic base64 "id:password") or a
        /// Facebook token, in the Authorization header ("Token x", "Device id:pw", "Basic ...",
        /// "Facebook x", ...) or in any other header.
        /// </summary>
        public Player FindPlayer(Request request)
        {
            foreach (var candidate in CredentialCandidates(request))
            {
                var player = state.ByToken(candidate) ?? state.ByFacebook(candidate) ?? state.ByCredential(candidate);
                if (player != null)
                {
                    return player;
                }
            }
            return null;
        }

        private static IEnumerable<string> CredentialCandidates(Request request)
        {
            var values = new List<string>();
            string auth = request.Header("Authorization");
            if (!string.IsNullOrEmpty(auth))
            {
                values.Add(auth);
            }
            values.AddRange(request.Headers.Where(h => !h.Key.Equals("Authorization", StringComparison.OrdinalIgnoreCase)).Select(h => h.Value));
            foreach (var value in values)
            {
                foreach (var word in value.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    yield return word;
                    foreach (var part in word.Split(':'))
                    {
                        yield return part;
                    }
                    string decoded = DecodeBase64(word);
                    if (decoded != null)
                    {
                        yield return decoded;
                        foreach (var part in decoded.Split(':'))
                        {
                            yield return part;
                        }
                    }
                }
            }
        }

        private static string DecodeBase64(string text)
        {
            if (text.Length < 4 || text.Length % 4 != 0)
            {
                return null;
            }
            try
            {
                var decoded = Encoding.UTF8.GetString(Convert.FromBase64String(text));
                return decoded.All(c => c >= ' ' && c < 127) ? decoded : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        // ---- index ----

        /// <summary>
        /// GET index: the client's Index model. Paths names each controller's base path; Games maps
        /// each game id (as GetGamesPath asks for it) to games/&lt;id in lower case&gt;.
        /// </summary>
        private Response Index(Request request)
        {
            var games = new JObject();
            foreach (var name in ServerState.GameNames.Concat(server.ExtraGames))
            {
                games[name] = "games/" + name.ToLowerInvariant();
            }
            var paths = new JObject
            {
                { "Index", "index" },
                { "Users", "users" },
                { "Credentials", "credentials" },
                { "Startup", "startup" },
                { "DeviceInfo", "deviceinfo" },
                { "Heartbeat", "heartbeat" },
                { "Logout", "logout" },
                { "Reset", "reset" },
                { "Balances", "balances" },
                { "Progressives", "progressives" },
                { "HourlyBonus", "hourlybonus" },
                { "DailyBonus", "dailybonus" },
                { "DailyBonusChest", "dailybonuschest" },
                { "Coupon", "coupon" },
                { "VideoBonus", "videobonus" },
                { "Purchase", "purchase" },
                { "Gift", "gift" },
                { "Rewards", "rewards" },
                { "Bingo", "bingo" },
                { "MegaLuckyMachine", "megaluckymachine" },
                { "MegaLuckyMachine2", "megaluckymachine2" },
                { "MegaLuckyMachine3", "megaluckymachine3" },
                { "Games", games },
            };
            return Response.Ok(new JObject { { "Paths", paths } });
        }

        // ---- users / credentials ----

        /// <summary>
        /// Registration (UsersController, any verb, users[/device|/facebook]): makes a new player and
        /// answers its DeviceAccountCredentials {Id, Password}. A body {DeviceId, DeviceAdId} is kept;
        /// a Facebook token (body FacebookAccessToken, or "Authorization: Facebook x") links the new
        /// player to it, or answers the player already linked to it.
        /// </summary>
        private Response Users(Request request)
        {
            string facebook = FacebookToken(request);
            Player player = state.ByFacebook(facebook);
            if (player == null)
            {
                player = state.NewPlayer();
                player.FacebookToken = facebook;
                player.DeviceId = (string)request.Field("DeviceId");
                player.DeviceAdId = (string)request.Field("DeviceAdId");
            }
            if (player.CredentialId == null)
            {
                player.CredentialId = Guid.NewGuid().ToString("N");
                player.CredentialPassword = state.NewToken();
            }
            return Response.Ok(new { Id = player.CredentialId, Password = player.CredentialPassword, AccountId = player.AccountId });
        }

        private static string FacebookToken(Request request)
        {
            var field = request.Field("FacebookAccessToken") ?? request.Field("AccessToken");
            if (field != null && field.Type == JTokenType.String)
            {
                return (string)field;
            }
            if (request.Json != null && request.Json.Type == JTokenType.String)
            {
                return (string)request.Json;
            }
            string query;
            if (request.Query.TryGetValue("facebookAccessToken", out query) || request.Query.TryGetValue("accessToken", out query))
            {
                return query;
            }
            string auth = request.Header("Authorization") ?? string.Empty;
            if (auth.StartsWith("Facebook ", StringComparison.OrdinalIgnoreCase))
            {
                return auth.Substring("Facebook ".Length).Trim();
            }
            return null;
        }

        /// <summary>
        /// Facebook linking (CredentialsController, body CredentialsRequest {FacebookAccessToken,
        /// MigrationStrategy}). credentials/preview (POST, or GET) answers CredentialsPreview:
        /// whether the Facebook token already belongs to another account, and both progresses.
        /// POST credentials links the token to the device player and answers CredentialsResponse with the
        /// chips and loyalty awarded for the first link.
        /// </summary>
        private Response Credentials(Request request)
        {
            return Authenticated(request, player =>
            {
                string facebook = FacebookToken(request);
                if (string.IsNullOrEmpty(facebook))
                {
                    return Response.Error(400, "No Facebook access token");
                }
                var other = state.ByFacebook(facebook);
                bool preview = request.Method == "GET" || (request.Segments.Length > 1 && request.Segments[1] == "preview");
                if (preview)
                {
                    bool associated = other != null && other != player;
                    return Response.Ok(new
                    {
                        AnyAccountsAssociated = associated,
                        CanAssociateAdditionalAccounts = !associated,
                        AnonymousProgress = new { Balances = player.Balances(), Level = player.Level },
                        FacebookProgress = associated ? new { Balances = other.Balances(), Level = other.Level } : null,
                    });
                }
                long credits = 0;
                long loyalty = 0;
                if (player.FacebookToken == null)
                {
                    if (other != null && other != player)
                    {
                        other.FacebookToken = null;
                    }
                    player.FacebookToken = facebook;
                    credits = 50000;
                    loyalty = 10;
                    player.Add("Credits", credits, "FacebookAssociation");
                    player.Add("Loyalty", loyalty, "FacebookAssociation");
                }
                return Response.Ok(new { CreditsAwarded = credits, LoyaltyAwarded = loyalty });
            });
        }

        // ---- startup ----

        /// <summary>
        /// GET startup: the StartUpInfo for the authenticated player (a new access token each time,
        /// balances, level, bonus timers, adventure, unlocks). Credentials the server does not know
        /// (e.g. saved before it restarted) get a new player bound to them; no credentials at all
        /// answer 401.
        /// </summary>
        private Response Startup(Request request)
        {
            var player = FindPlayer(request);
            if (player == null)
            {
                string auth = request.Header("Authorization");
                if (string.IsNullOrEmpty(auth))
                {
                    return Response.Json(401, new { Message = "No credentials", ShouldCreateNewAccount = true, SessionAcquiredElsewhere = false, UpgradeRequired = false });
                }
                player = state.NewPlayer();
                int space = auth.IndexOf(' ');
                string scheme = space > 0 ? auth.Substring(0, space) : string.Empty;
                string param = space > 0 ? auth.Substring(space + 1).Trim() : auth.Trim();
                if (scheme.Equals("Facebook", StringComparison.OrdinalIgnoreCase))
                {
                    player.FacebookToken = param;
                }
                else
                {
                    string decoded = DecodeBase64(param) ?? param;
                    player.CredentialId = decoded.Split(':')[0];
                }
            }
            player.BeginRequest();
            if (player.AccessToken != null)
            {
                player.RetiredTokens.Add(player.AccessToken);
            }
            player.AccessToken = state.NewToken();
            player.SessionId = Guid.NewGuid().ToString("N");
            metaGames.EnsureBingoCard(player);
            string assetRoot = server.BaseUrl + "assets/";
            string manifest = server.AssetFolder != null && File.Exists(Path.Combine(server.AssetFolder, "manifest.json")) ? assetRoot + "manifest.json" : null;
            int level = player.Level;
            return Response.Ok(new
            {
                AccessToken = player.AccessToken,
                HeartbeatIntervalSeconds = server.HeartbeatIntervalSeconds,
                SendDeviceInfo = true,
                AccountId = player.AccountId,
                AccountSupportCode = "SI-" + player.AccountId,
                AdventureStartup = new { PossibleAdventureState = metaGames.AdventureState(player) },
                EconomyVersions = new Dictionary<string, int> { { "InventoryVersion", 1 } },
                AssetManifestUrl = manifest,
                AssetRootUrl = assetRoot,
                ClientIpAddress = "127.0.0.1",
                Common = player.Common(state),
                CanHaveVideoAd = true,
                IsPurchaseGiftingEnabled = true,
                DeviceEverUsedWithFacebookAccount = player.FacebookToken != null,
                EnvironmentName = "StandIn",
                ExperienceMultiplierUntil = player.ExperienceMultiplierUntil,
                HasUnclaimedDailyBonusResult = player.UnclaimedDailyBonus != null,
                HasUnclaimedPurchaseSpinResult = player.PendingPurchaseSpin != null && !player.PendingPurchaseSpin.Claimed,
                IsBingoEventActive = true,
                Jackpots = state.Jackpots(),
                LevelInfo = player.LevelInfo(level),
                MaximumLevel = Player.MaximumLevel,
                NextDailyBonusWheelAt = player.NextDailyBonusAt,
                NextHourlyBonusCollectAt = player.NextHourlyBonusAt,
                NextVideoBonusCollectAt = player.NextVideoBonusAt,
                Promos = state.Promos.Concat(player.Promos).ToList(),
                RatingBonusCollected = player.RatingBonusCollected,
                SessionId = player.SessionId,
                Unlockables = new
                {
                    Games = new { LevelsUnlocked = ServerState.GameNames.Select(name => 1).ToList(), Values = ServerState.GameNames.ToList() },
                    Autospins = new { LevelsUnlocked = Enumerable.Range(1, ServerState.AutoSpins.Length).ToList(), Values = ServerState.AutoSpins.ToList() },
                    LineBets = new { LevelsUnlocked = ServerState.LineBets.Select(b => (int)Math.Max(1, b / 500)).ToList(), Values = ServerState.LineBets.ToList() },
                    SuperLuckyMachineLevelUnlocked = 5,
                },
                UserMessage = (string)null,
                VipValue = 0m,
            });
        }

        /// <summary>reset: forgets the player (a new registration starts over).</summary>
        private Response Reset(Request request)
        {
            return Authenticated(request, player =>
            {
                state.Players.Remove(player);
                return Response.Ok(new { });
            });
        }

        // ---- assets ----

        /// <summary>assets/&lt;path&gt;: a file of the asset folder given to the server (lite config, manifest), else 404.</summary>
        private Response Assets(Request request)
        {
            if (server.AssetFolder == null)
            {
                return NotFound(request);
            }
            string relative = string.Join("/", request.Segments.Skip(1));
            var root = Path.GetFullPath(server.AssetFolder);
            // Matched ignoring case, as the request path was lower-cased.
            var file = Directory.Exists(root)
                ? Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories)
                    .FirstOrDefault(f => Path.GetRelativePath(root, f).Replace('\\', '/').Equals(relative, StringComparison.OrdinalIgnoreCase))
                : null;
            if (file == null)
            {
                return NotFound(request);
            }
            string type = file.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? "application/json"
                : file.EndsWith(".txt", StringComparison.OrdinalIgnoreCase) ? "text/plain" : "application/octet-stream";
            return Response.File(File.ReadAllBytes(file), type);
        }
    }
}
