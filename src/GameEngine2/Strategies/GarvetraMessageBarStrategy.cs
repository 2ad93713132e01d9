/*
 * Drives a slot-game message bar built from tk2dTextMesh components. Every text goes through
 * ShowMessageText, which first blanks the separate payline and total-win text objects and then
 * writes the bar. Win messages fill template strings by replacing tokens such as <total>, <line>,
 * <pay>, <win>, <symbol_count> and <symbol> with formatted numbers or names. Marketing messages
 * rotate on a coroutine, and the marketingMessagesCycling flag tracks whether it is running, so
 * starts and stops must go through the methods here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
	/// <summary>
	/// Adds a ways-win overload that can also put a symbol count and a symbol display name into the
	/// template.
	/// </summary>
	public abstract class AGarvetraMessageBarStrategy : AMessageBarStrategy
	{
		public abstract void ShowWaysWinMessage(long totalPayout, long winAmount, int symbolCount, string symbolName);
	}

	public class GarvetraMessageBarStrategy : AGarvetraMessageBarStrategy
	{

		/// <summary>
		/// The index wraps modulo the list length and is not reset when cycling stops, so a restart
		/// resumes from where the rotation left off.
		/// </summary>
		protected int currentMarketingMessageIndex;
		/// <summary>
		/// Prevents a second rotation coroutine from starting; only StopCyclingMarketingMessages
		/// clears it.
		/// </summary>
		protected bool marketingMessagesCycling;
		protected GameObject messageBarObject;
		protected GameObject paylineWinTextObject;
		protected GameObject totalWinTextObject;

		protected string promptText;

		protected List<String> symbolNameMap;
		protected Dictionary<String, String> symbolNameDictionary = new Dictionary<string, string>();

		protected String goodLuckText = "Good Luck...";
		protected String totalWinText = "Win: <total>";
		protected String paylineWinText = "Win: <total>   Line <line> Pays: <pay>";
		protected String scatterWinText = "Win: <total>   Scatter Pays: <win>";
		protected String waysWinText = "Win: <total>   Ways Win: <win>";

		protected List<string> marketingMessagesText = new List<string>();
		protected float marketingMessageDuration = 15f;

		public GarvetraMessageBarStrategy() :
			base()
		{

		}

		/// <summary>
		/// Shows one message, advances the index, then waits MarketingMessageDuration seconds, and
		/// repeats until stopped. With three messages and index 2, the next index is (2 + 1) % 3 =
		/// 0. It indexes the list directly, so it relies on the list holding at least one message.
		/// </summary>
		protected IEnumerator CycleMarketingMessages()
		{
			while (true)
			{
				ShowMessageText(MarketingMessagesText[currentMarketingMessageIndex]);
				currentMarketingMessageIndex = (currentMarketingMessageIndex + 1) % MarketingMessagesText.Count;
				yield return new WaitForSeconds(MarketingMessageDuration);
			}
		}

		protected void UpdateSymbolNameMap()
		{
			symbolNameDictionary.Clear();

			foreach (string _mapEntry in SymbolNameMap)
			{
				// Splits on the first comma only, so "A,Big Cat, Gold" maps key "A" to "Big Cat,
				// Gold". An entry with no comma yields a single part, and reading index 1 then
				// throws. A repeated key keeps the last value.
				string[] _splitEntry = _mapEntry.Split(new char[] { ',' }, 2);
				symbolNameDictionary[_splitEntry[0]] = _splitEntry[1];
			}
		}

		protected string GetSymbolName(string s)
		{
			if(s != null && symbolNameDictionary.ContainsKey(s))
			{
				return symbolNameDictionary[s];
			}
			else
			{
				return s;
			}
		}

		public override GameObject MessageBarObject 
		{ 
			get { return messageBarObject; }
			set { messageBarObject = value; }
		}

		public override GameObject PaylineWinTextObject 
		{ 
			get { return paylineWinTextObject; }
			set { paylineWinTextObject = value; }
		}

		public override GameObject TotalWinTextObject 
		{ 
			get { return totalWinTextObject; }
			set { totalWinTextObject = value; }
		}

		public override string GoodLuckText
		{
			get { return goodLuckText; }
			set { goodLuckText = value; }
		}

		public override string PromptText
		{
			get { return promptText; }
			set { promptText = value; }
		}

		public override string TotalWinText
		{
			get { return totalWinText; }
			set { totalWinText = value; }
		}

		public override string PaylineWinText
		{
			get { return paylineWinText; }
			set { paylineWinText = value; }
		}

		public override string ScatterWinText
		{
			get { return scatterWinText; }
			set { scatterWinText = value; }
		}

		public override string WaysWinText
		{
			get { return waysWinText; }
			set { waysWinText = value; }
		}

		public override List<string> MarketingMessagesText
		{
			get { return marketingMessagesText; }
			set { marketingMessagesText = value; }
		}

		public override float MarketingMessageDuration
		{
			get { return marketingMessageDuration; }
			set { marketingMessageDuration = value; }
		}

		public List<String> SymbolNameMap
		{
			get { return symbolNameMap; }
			set
			{
				// Assigning the list rebuilds the lookup dictionary at once; editing the list in
				// place afterwards changes nothing until it is assigned again.
				symbolNameMap = value;
				UpdateSymbolNameMap();
			}
		}

		public override void ShowMessageText(String messageText)
		{
			HidePaylineWinMessage();

			tk2dTextMesh _messageBarText = MessageBarObject.GetComponent<tk2dTextMesh>();
			tk2dTextMeshUtils.SetText(_messageBarText, messageText);
		}

		/// <summary>
		/// Joins the parameters with single spaces, so {"Bet", "Max"} becomes "Bet Max". When the
		/// joined result is empty, the bar is left as it is rather than cleared.
		/// </summary>
		public override void ShowMessage(String[] parameters)
		{
			String _messageText = String.Empty;
			for (int i = 0; i < parameters.Length; i++)
			{
				String _parameter = parameters[i];
				_messageText += _parameter;
				if (i < parameters.Length - 1)
					_messageText += " ";
			}

			if (_messageText != String.Empty)
				ShowMessageText(_messageText);
		}

		public override void HideMessage()
		{
			// Writing empty text also runs HidePaylineWinMessage through ShowMessageText, so this
			// clears every text object the strategy owns.
			ShowMessageText(String.Empty);
		}

		public override void ShowGoodLuckMessage()
		{
			ShowMessageText(GoodLuckText);
		}

		public override void ShowPromptMessage()
		{
			ShowMessageText(PromptText);
		}

		public override void ShowTotalWinMessage(long totalPayout)
		{
			string _totalWin = TotalWinText.Replace("<total>", Util.formatNumber(totalPayout));
			ShowMessageText(_totalWin);
		}

		public override void ShowPaylineWinMessage(long totalPayout, string lineIndex, long linePayout)
		{
			HideMessage();

			string _paylineWin = PaylineWinText.Replace("<line>", lineIndex);
			_paylineWin = _paylineWin.Replace("<pay>", Util.formatNumber(linePayout)).Replace("<total>", Util.formatNumber(totalPayout));

			tk2dTextMesh _paylineWinText = MessageBarObject.GetComponent<tk2dTextMesh>();
			tk2dTextMeshUtils.SetText(_paylineWinText, _paylineWin);
		}

		public override void HidePaylineWinMessage()
		{
			tk2dTextMesh _paylineWinText = null;

			if (PaylineWinTextObject != null)
			{
				_paylineWinText = PaylineWinTextObject.GetComponent<tk2dTextMesh>();
				tk2dTextMeshUtils.SetText(_paylineWinText, String.Empty);
			}

			if (TotalWinTextObject != null)
			{
				_paylineWinText = TotalWinTextObject.GetComponent<tk2dTextMesh>();
				tk2dTextMeshUtils.SetText(_paylineWinText, String.Empty);
			}
		}

		public override void ShowScatterPayWinMessage(long totalPayout, long winAmount)
		{
			HideMessage();

			string _scatterPayWin = ScatterWinText.Replace("<win>", Util.formatNumber(winAmount)).Replace("<total>", Util.formatNumber(totalPayout));

			tk2dTextMesh _messageBarScatterPayWinText = MessageBarObject.GetComponent<tk2dTextMesh>();
			tk2dTextMeshUtils.SetText(_messageBarScatterPayWinText, _scatterPayWin);
		}

		public override void ShowWaysWinMessage(long totalPayout, long winAmount)
		{
			// Passes -1 and null, so a template containing <symbol_count> shows "-1" and <symbol>
			// becomes empty; the default template uses neither token.
			ShowWaysWinMessage(totalPayout, winAmount, -1, null);
		}

		public override void ShowWaysWinMessage(long totalPayout, long winAmount, int symbolCount, String symbolName)
		{
			HideMessage();

			String _waysWin = WaysWinText.Replace("<win>", Util.formatNumber(winAmount));
			_waysWin = _waysWin.Replace("<total>", Util.formatNumber(totalPayout));
			_waysWin = _waysWin.Replace("<symbol_count>", symbolCount.ToString());
			// GetSymbolName returns null for a null name, and ?? turns that into empty text so
			// Replace is never given null.
			_waysWin = _waysWin.Replace("<symbol>", GetSymbolName(symbolName) ?? String.Empty);

			tk2dTextMesh _messageBarWaysWinText = MessageBarObject.GetComponent<tk2dTextMesh>();
			tk2dTextMeshUtils.SetText(_messageBarWaysWinText, _waysWin);
		}

		public override void ForceStartCyclingMarketingMessages()
		{
			if (marketingMessagesCycling)
				return;

			marketingMessagesCycling = true;
			// The coroutine is started by name so that StopCoroutine with the same string can stop
			// it later.
			StartCoroutine("CycleMarketingMessages");
		}

		public override void StartCyclingMarketingMessages()
		{
			if (marketingMessagesCycling)
				return;

			// Rotation starts only when there is at least one message and the model's TotalPayout
			// is not positive; TotalPayout counts as 0 when it is absent.
			if (MarketingMessagesText.Count > 0 && GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement("TotalPayout", (long)0) <= 0)
			{
				marketingMessagesCycling = true;
				StartCoroutine("CycleMarketingMessages");
			}
		}

		public override void StopCyclingMarketingMessages()
		{
			//stop any marketing messages coroutine
			StopCoroutine("CycleMarketingMessages");
			marketingMessagesCycling = false;
		}
	}
}
