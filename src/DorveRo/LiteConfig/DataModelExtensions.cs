using System.Collections.Generic;
using System;

namespace DorveRo.LiteConfig
{
	/// <summary>
	/// A set of extensions for the DataModel to make getting
	/// data simpler.
	/// </summary>
	public static class DataModelExtensions
	{
		/// <summary>
		/// The method to get all of the cards from the GameCardSegments.
		/// </summary>
		/// <param name='data'>
		/// An instance of the GarvetraDataModel.
		/// </param>
		/// <param name='segmentName'>
		/// Name of the segment to pull the GameCards for.
		/// </param>
		public static IEnumerable<GameCardConfig> GameCardsFromSegment(this GarvetraDataModel data, String segmentName)
		{
			// Lazy iterator: nothing is read until enumerated. Every segment whose GroupId matches
			// contributes its cards, so duplicate segment names yield the cards of all of them, in
			// stored order.
			for (var i = 0; i < data.GameCardSegmentsLength; i++)
			{
				// Ordinal, case-sensitive string equality. A null segmentName matches segments
				// that have no GroupId stored, because the accessor returns null for an absent
				// field.
				if (data.GetGameCardSegments(i).GroupId == segmentName)
				{
					// Each GetGameCardSegments call builds a new accessor over the same buffer, so
					// this is a second read of the segment matched above.
					var segment = data.GetGameCardSegments(i);
					for (var j = 0; j < segment.GameCardListLength; j++)
					{
						// Each card is a fresh accessor object, so consumers must not rely on
						// reference identity between two enumerations.
						yield return segment.GetGameCardList(j);
					}
				}
			}
		}

		/// <summary>
		/// The promo level for the segment name provided.
		/// </summary>
		/// <param name='data'>
		/// An instance of the GarvetraDataModel.
		/// </param>
		/// <param name='segmentName'>
		/// The name of the segment.
		/// </param>
		public static int PromolevelFromSegment (this GarvetraDataModel data, String segmentName) 
		{
			// Only the first matching segment counts. Later segments with the same GroupId are
			// ignored.
			for (var i = 0; i < data.GameCardSegmentsLength; i++) 
			{
				if (data.GetGameCardSegments (i).GroupId == segmentName)
				{
					var segment = data.GetGameCardSegments (i);
					// A matching segment with no PromoLevel stored returns the field default, not
					// the fallback of 2.
					return segment.PromoLevel;
				}
			}
			//  if segment not in list, default to 2
			return 2;
		}

		/// <summary>
		/// The promo node value for the segment name provided.
		/// </summary>
		/// <param name='data'>
		/// An instance of the GarvetraDataModel.
		/// </param>
		/// <param name='segmentName'>
		/// The name of the segment.
		/// </param>
		public static int PromoSlotFromSegment (this GarvetraDataModel data, String segmentName) 
		{
			// Same first-match lookup as PromolevelFromSegment.
			for (var i = 0; i < data.GameCardSegmentsLength; i++) 
			{
				if (data.GetGameCardSegments (i).GroupId == segmentName)
				{
					var segment = data.GetGameCardSegments (i);
					return segment.PromoSlot;
				}
			}
			//  if segment not in list, default to 2
			return 2;
		}

		/// <summary>
		/// The number promo card number value for the segment name provided.
		/// </summary>
		/// <param name='data'>
		/// An instance of the GarvetraDataModel.
		/// </param>
		/// <param name='segmentName'>
		/// The name of the segment.
		/// </param>
		public static int NumberPromoCardsFromSegment (this GarvetraDataModel data, String segmentName) 
		{
			// First matching segment wins. A match with the field absent gives the stored default
			// rather than 2.
			for (var i = 0; i < data.GameCardSegmentsLength; i++) 
			{
				if (data.GetGameCardSegments (i).GroupId == segmentName)
				{
					var segment = data.GetGameCardSegments (i);
					return segment.NumberPromoCards;
				}
			}
			//  if segment not in list, default to 2
			return 2;
		}

		/// <summary>
		/// The method to get all of the cards from the MegaLucky.
		/// </summary>
		/// <param name='data'>
		/// An instance of the GarvetraDataModel.
		/// </param>
		public static IEnumerable<MegaLuckyCardConfig> MegaLuckyCards(this GarvetraDataModel data)
		{
			// An absent vector has length 0, so this yields an empty sequence rather than failing.
			for (var i = 0; i < data.MegaLuckyGameCardsLength; i++)
			{
				yield return data.GetMegaLuckyGameCards (i);
			}
		}

		/// <summary>
		/// Gets the mega lucky card.
		/// </summary>
		/// <returns>The mega lucky card.</returns>
		/// <param name="data">Data.</param>
		/// <param name="name">Name.</param>
		public static MegaLuckyCardConfig GetMegaLuckyCard(this GarvetraDataModel data, string name)
		{
			// Re-enumerates the whole list on every call, so the cost grows with the number of
			// cards.
			foreach (var item in data.MegaLuckyCards())
			{
				// Case-insensitive, culture-sensitive comparison. "Foo" and "foo" match. A null
				// name also matches a card with no GameId, since Compare treats two nulls as
				// equal.
				if (String.Compare(name, item.GameId, true) == 0)
				{
					return item;
				}
			}

			// No match, including an empty list, gives null, and callers must handle it.
			return null;
		}

		/// <summary>
		/// The method to get all of the cards from the CrossPromo Games.
		/// </summary>
		/// <param name='data'>
		/// An instance of the GarvetraDataModel.
		/// </param>
		public static IEnumerable<CrossPromoCardConfig> CrossPromoCards(this GarvetraDataModel data)
		{
			// Deferred like the other iterators. Changes to the underlying buffer between
			// enumerations show up in the next pass.
			for (var i = 0; i < data.CrossPromoCardsLength; i++)
			{
				yield return data.GetCrossPromoCards (i);
			}
		}

		/// <summary>
		/// The method to get all of the cards from the EventBlockers.
		/// </summary>
		/// <param name='data'>
		/// An instance of the GarvetraDataModel.
		/// </param>
		public static IEnumerable<EventBlocker> EventBlockers(this GarvetraDataModel data)
		{
			for (var i = 0; i < data.EventBlockersLength; i++)
			{
				yield return data.GetEventBlockers(i);
			}
		}

		/// <summary>
		/// The method to get all of the cards from the EventGroups.
		/// </summary>
		/// <param name='data'>
		/// An instance of the EventBlocker.
		/// </param>
		public static IEnumerable<EventGroup> Groups(this EventBlocker data)
		{
			// GroupsLength is 0 when the vector is absent, so a blocker without groups yields
			// nothing.
			for (var i = 0; i < data.GroupsLength; i++)
			{
				yield return data.GetGroups(i);
			}
		}

		/// <summary>
		/// The method to get all of the cards from the BottomBanners.
		/// </summary>
		/// <param name='data'>
		/// An instance of the GarvetraDataModel.
		/// </param>
		public static IEnumerable<BottomBanner> BottomBanners(this GarvetraDataModel data)
		{
			for (var i = 0; i < data.BottomBannersLength; i++)
			{
				yield return data.GetBottomBanners(i);
			}
		}

		/// <summary>
		/// The method to get all of the cards from the BottomBannerGroups.
		/// </summary>
		/// <param name='data'>
		/// An instance of the BottomBanner.
		/// </param>
		public static IEnumerable<BottomBannerGroup> Groups(this BottomBanner data)
		{
			for (var i = 0; i < data.GroupsLength; i++)
			{
				yield return data.GetGroups(i);
			}
		}

		/// <summary>
		/// The method to get all of the cards from the TimedPromotions.
		/// </summary>
		/// <param name='data'>
		/// An instance of the GarvetraDataModel.
		/// </param>
		public static IEnumerable<TimedPromotion> TimedPromotions(this GarvetraDataModel data)
		{
			for (var i = 0; i < data.TimedPromotionsLength; i++)
			{
				yield return data.GetTimedPromotions(i);
			}
		}

		/// <summary>
		/// The method to get all of the cards from the PromotionGroups.
		/// </summary>
		/// <param name='data'>
		/// An instance of the TimedPromotion.
		/// </param>
		public static IEnumerable<PromotionGroup> Groups(this TimedPromotion data)
		{
			for (var i = 0; i < data.GroupsLength; i++)
			{
				yield return data.GetGroups(i);
			}
		}

		/// <summary>
		/// The method to get all of the cards from the LowFundsBundles.
		/// </summary>
		/// <param name='data'>
		/// An instance of the GarvetraDataModel.
		/// </param>
		public static IEnumerable<LowFundsBundle> LowFundsBundles(this GarvetraDataModel data)
		{
			for (var i = 0; i < data.LowFundsBundlesLength; i++)
			{
				yield return data.GetLowFundsBundles(i);
			}
		}

		/// <summary>
		/// The method to get all of the cards from the LowFundsBundleGroups.
		/// </summary>
		/// <param name='data'>
		/// An instance of the LowFundsBundle.
		/// </param>
		public static IEnumerable<LowFundsBundleGroup> Groups(this LowFundsBundle data)
		{
			for (var i = 0; i < data.GroupsLength; i++)
			{
				yield return data.GetGroups(i);
			}
		}

		/// <summary>
		/// The method to get all of the cards from the RatingIntervals.
		/// </summary>
		/// <param name='data'>
		/// An instance of the GarvetraDataModel.
		/// </param>
		public static IEnumerable<RatingInterval> RatingIntervals(this GarvetraDataModel data)
		{
			for (var i = 0; i < data.RatingIntervalsLength; i++)
			{
				yield return data.GetRatingIntervals(i);
			}
		}

		/// <summary>
		/// The method to get all of the cards from the LocalNotifications.
		/// </summary>
		/// <param name='data'>
		/// An instance of the GarvetraDataModel.
		/// </param>
		public static IEnumerable<LocalNotificationModel> LocalNotifications(this GarvetraDataModel data)
		{
			for (var i = 0; i < data.LocalNotificationsLength; i++)
			{
				yield return data.GetLocalNotifications(i);
			}
		}

		/// <summary>
		/// Gets the days for this instance of LocalNotificationModel.
		/// </summary>
		/// <returns>The days.</returns>
		/// <param name="data">Data.</param>
		public static IEnumerable<int> Days(this LocalNotificationModel data)
		{
			// Yields the stored integers in order. An absent Days vector gives an empty sequence.
			for (var i = 0; i < data.DaysLength; i++)
			{
				yield return data.GetDays(i);
			}
		}
	}
}
