/*
 * Abstract base for a message bar view. It holds the bar object, the win-text objects, text
 * settings for good-luck, prompt and win messages, and a list of marketing messages with a
 * per-message duration. It declares the show and hide operations subclasses must implement,
 * including win amounts and cycling of marketing messages.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
	public abstract class AMessageBarStrategy : AViewStrategy
	{
		public virtual GameObject MessageBarObject { get; set; }
		public virtual GameObject PaylineWinTextObject { get; set; }
		public virtual GameObject TotalWinTextObject { get; set; }
		public virtual string GoodLuckText { get; set; }
		public virtual string PromptText { get; set; }
		public virtual string TotalWinText { get; set; }
		public virtual string PaylineWinText { get; set; }
		public virtual string ScatterWinText { get; set; }
		public virtual string WaysWinText { get; set; }
		public virtual List<string> MarketingMessagesText { get; set; }
		/// <summary>
		/// Meant to be read by subclasses as the time each entry of MarketingMessagesText stays up
		/// while cycling; nothing here enforces a range.
		/// </summary>
		public virtual float MarketingMessageDuration { get; set; }
		
		public abstract void ShowMessageText(string messageText);
		public abstract void ShowMessage(string[] parameters);
		public abstract void HideMessage();
		public abstract void ShowGoodLuckMessage();
		public abstract void ShowPromptMessage();
		public abstract void ShowTotalWinMessage(long totalPayout);
		/// <summary>
		/// The line index arrives as a string, while the total and line payouts are long amounts.
		/// </summary>
		public abstract void ShowPaylineWinMessage(long totalPayout, string lineIndex, long linePayout);
		public abstract void HidePaylineWinMessage();
		public abstract void ShowScatterPayWinMessage(long totalPayout, long winAmount);
		public abstract void ShowWaysWinMessage(long totalPayout, long winAmount);
		public abstract void ForceStartCyclingMarketingMessages();
		public abstract void StartCyclingMarketingMessages();
		public abstract void StopCyclingMarketingMessages();
	}
}
