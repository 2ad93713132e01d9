using System.Collections.Generic;
using System.Globalization;
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.Network;
using UnityEngine;

namespace DorveRo.MyVegas.Mobile.Network.Controllers
{
    /// <summary>
    /// Reward paths are resolved relative to the path given to the constructor, for example
    /// "purchased" or "available".
    /// </summary>
    public class RewardsController : ApiController
    {
        public RewardsController(string path) : base(path)
        {
        }

        /// <summary>
        /// This endpoint cancels a pending reward transaction.
        /// </summary>
        public Transaction<object> CancelRewardTransaction(int transactionId)
        {
            // The id becomes a path segment under "purchased", so the same path serves both
            // listing and cancelling, told apart only by GET or DELETE.
            RequestBuilder request = RequestBuilder.Delete(GetPath("purchased", transactionId));
            return new Transaction<object>(request, Bootstrap.Instance.StartUp);
        }

        /// <summary>
        /// This endpoint responds with a listing of the rewards available for a user.
        /// </summary>
        /// <param name="location">Users location</param>
        public Transaction<List<AvailableReward>> GetAvailableRewards(Vector2? location)
        {
            string endpoint = "available";
            // Without a location, the plain "available" path is requested and no coordinates are
            // sent.
            if (location.HasValue)
            {
                // The invariant culture keeps a decimal point in the query on any device locale,
                // for example lat=36.1 rather than 36,1. The Vector2 x goes out as lat and y as
                // lon, so callers must fill it in that order.
                endpoint += string.Format(CultureInfo.InvariantCulture, "?lat={0}&lon={1}", location.Value.x, location.Value.y);
            }

            RequestBuilder request = RequestBuilder.Get(GetPath(endpoint));
            return new Transaction<List<AvailableReward>>(request, Bootstrap.Instance.StartUp);
        }

        /// <summary>
        /// This endpoint responds with the additional item details of a specific reward.
        /// </summary>
        /// <param name="rewardId">Reward's id</param>
        public Transaction<AvailableRewardDetails> GetAvailableRewardDetails(int rewardId)
        {
            // The reward id is appended as a path segment, for example available/42.
            RequestBuilder request = RequestBuilder.Get(GetPath("available", rewardId));
            return new Transaction<AvailableRewardDetails>(request, Bootstrap.Instance.StartUp);
        }

        /// <summary>
        /// Responds with information about rewards a user has purchased. This can be used to
        /// determine when a user redeem a reward. Users can redeem a reward if the purchase status of a 
        /// reward is "Pending" or "In Progress"
        /// </summary>
        public Transaction<List<PurchasedReward>> GetPurchasedRewards()
        {
            RequestBuilder request = RequestBuilder.Get(GetPath("purchased"));
            return new Transaction<List<PurchasedReward>>(request, Bootstrap.Instance.StartUp);
        }

        /// <summary>
        /// Provides a listing of Egift Cards that cannot be purchased by the user due to the
        /// limits defined for each Egift Card.
        /// </summary>
        public Transaction<List<RewardRestriction>> GetRestrictions()
        {
            RequestBuilder request = RequestBuilder.Get(GetPath("restrictions"));
            return new Transaction<List<RewardRestriction>>(request, Bootstrap.Instance.StartUp);
        }

        /// <summary>
        /// This endpoint lets users purchase a reward.
        /// </summary>
        /// <param name="rewardId">Id of reward</param>
        /// <param name="firstName">Firstname</param>
        /// <param name="lastName">Lastname</param>
        /// <param name="email">Email</param>
        public Transaction<PurchasedReward> PurchaseReward(int rewardId, string firstName, string lastName,
                                                           string email)
        {
            // The name and email are sent in the body of this POST and never in the path.
            RewardPurchaseRequest data = new RewardPurchaseRequest(rewardId, firstName, lastName, email);
            RequestBuilder request = RequestBuilder.Post(GetPath("purchase"), data);
            return new Transaction<PurchasedReward>(request);
        }

        public Transaction<List<RewardPropertyData>> GetRewardsProperties(Vector2? location)
        {
            string endpoint = "properties";
            if (location.HasValue)
            {
                // This uses the same lat and lon convention as the available-rewards query: x is
                // latitude, y is longitude, in invariant culture.
                endpoint += string.Format(CultureInfo.InvariantCulture, "?lat={0}&lon={1}", location.Value.x, location.Value.y);
            }

            RequestBuilder request = RequestBuilder.Get(GetPath(endpoint));
            return new Transaction<List<RewardPropertyData>>(request, Bootstrap.Instance.StartUp);
        }
    }
}
