/*
 * Holds one partner's reward restriction, filled from a parsed JSON dictionary, and uses it to
 * build localized limit and warning texts and to decide whether a reward slot is free. Both
 * FromJson and the dictionary constructor set all six properties through FromDictionary. The text
 * methods then put PartnerName, SlotTotalCount and CooldownDurationDays into placeholder maps for
 * Language.Get.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	public class RewardRestriction : RewardRestrictionBase, IJsonParser
	{
		public RewardRestriction() { }

		public RewardRestriction(IDictionary<string, object> dictonary)
		{
			FromDictionary(dictonary);
		}

		[JsonProperty] public int PartnerId { get; private set; }

		[JsonProperty] public override string PartnerName { get; protected set; }

		[JsonProperty] public int CooldownDurationDays { get; private set; }

		[JsonProperty] public int SlotTotalCount { get; private set; }

		[JsonProperty] public int SlotOccupiedCount { get; private set; }

		[JsonProperty] public int SlotCooldownCount { get; private set; }

		public void FromJson(object parsedJson)
		{
			// The cast is to the concrete Dictionary type, so any other object passed here throws
			// InvalidCastException.
			FromDictionary((Dictionary<string, object>)parsedJson);
		}

		public void FromDictionary(IDictionary<string, object> dictonary)
		{
			PartnerId               = dictonary.GetInt("PartnerId");
			PartnerName             = dictonary.GetString("PartnerName");
			CooldownDurationDays    = dictonary.GetInt("CooldownDurationDays");
			SlotTotalCount          = dictonary.GetInt("SlotTotalCount");
			SlotOccupiedCount       = dictonary.GetInt("SlotOccupiedCount");
			SlotCooldownCount       = dictonary.GetInt("SlotCooldownCount");

		}

		public override string GetPartnerPurchaseLimitationText()
		{
			// A total of zero or less, including the -1 that IsRewardSlotAvaliable treats as
			// unlimited, gives an empty limit text.
			if (SlotTotalCount <= 0) return string.Empty;

			var values = new Dictionary<string, string>();

			values.Clear();
			values.Add("{0}", SlotTotalCount.ToString());
			values.Add("{1}", PartnerName);
			values.Add("{2}", CooldownDurationDays.ToString());

			return Language.Get("DIALOG_REWARD_DETAILS_PARTNER_LIMIT", values);
		}

		public override string GetPartnerRestrictionWarningText()
		{
			var values = new Dictionary<string, string>();

			values.Clear();
			values.Add("{0}", PartnerName);
			values.Add("{1}", CooldownDurationDays.ToString());

			return Language.Get("DIALOG_REWARD_RESTRICTION", values);
		}

		public override bool IsRewardSlotAvaliable()
		{
			// -1 means no slot limit. Otherwise the free slots are total minus cooling-down minus
			// occupied: 5 - 2 - 3 = 0 gives false, and 5 - 1 - 3 = 1 gives true.
			if (SlotTotalCount == -1) return true;
			return (SlotTotalCount - SlotCooldownCount - SlotOccupiedCount) > 0;
		}
	}
}
