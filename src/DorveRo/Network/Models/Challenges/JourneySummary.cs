/*
 * Holds whether journeys are enabled, the available journeys with their unlock data, the active
 * journey's name, the progress of each journey and the active challenge.
 */
using System;
using System.Collections.Generic;

namespace DorveRo.Network.Models.Challenges
{
	public class JourneySummary
	{
		public bool JourneysEnabled { get; set; }
		public List<JourneyUnlock> AvailableJourneys { get; set; }
		public String ActiveJourney { get; set; }
		public List<JourneyProgress> JourneyProgress { get; set; }
		public ChallengeProgress ActiveChallenge { get; set; }
	}
}
