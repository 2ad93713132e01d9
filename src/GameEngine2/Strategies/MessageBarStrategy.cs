/*
 * Shows text on a tk2d text mesh message bar: plain messages, win summaries built from templates
 * with <total>, <line>, <pay> and <win> placeholders, and a rotating list of marketing messages.
 * Every bar write first clears the separate payline and total win text objects, either through
 * ShowMessageText or a preceding HideMessage. The marketing ticker runs as a coroutine started by
 * name, with a flag guarding against a second copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameEngine2.ModelStrategies;
using GameEngine2;

namespace GameEngine2.Strategies
{

public class MessageBarStrategy : AMessageBarStrategy
{
	protected String goodLuckText = "Good Luck...";
	protected String promptText;
	protected String totalWinText = "Win: <total>";
	protected String paylineWinText = "Win: <total>   Line <line> Pays: <pay>";
	protected String scatterWinText = "Win: <total>   Scatter Pays: <win>";
	protected String waysWinText = "Win: <total>   Ways Win: <win>";
	
	/// <summary>
	/// Index of the next marketing message; it is not reset on stop, so a restart continues where
	/// the cycle left off.
	/// </summary>
	protected int currentMarketingMessageIndex = 0;
	/// <summary>
	/// True while the ticker coroutine runs; both start methods check it so only one copy runs.
	/// </summary>
	protected bool marketingMessagesCycling = false;
	protected List<String> marketingMessagesText = new List<string>();
	protected float marketingMessageDuration = 15f;
	
	protected GameObject messageBarObject;
	protected GameObject paylineWinTextObject;
	protected GameObject totalWinTextObject;
	
	protected IEnumerator CycleMarketingMessages()
	{
		while (true)
		{
			ShowMessageText(MarketingMessagesText[currentMarketingMessageIndex]);
			// Wraps with modulo; with three messages the index runs 0, 1, 2, 0.
			currentMarketingMessageIndex = (currentMarketingMessageIndex + 1) % MarketingMessagesText.Count;
			// Each message stays for MarketingMessageDuration seconds, read again on every pass.
			yield return new WaitForSeconds(MarketingMessageDuration);
		}
	}
	
	public override GameObject MessageBarObject
	{
		get
		{
			return messageBarObject;
		}
		set
		{
			messageBarObject = value;
		}
	}
	
	public override GameObject PaylineWinTextObject
	{
		get
		{
			return paylineWinTextObject;
		}
		set
		{
			paylineWinTextObject = value;
		}
	}
	
	public override GameObject TotalWinTextObject
	{
		get
		{
			return totalWinTextObject;
		}
		set
		{
			totalWinTextObject = value;
		}
	}
	
	public override string GoodLuckText
	{
		get
		{
			return goodLuckText;
		}
		set
		{
			goodLuckText = value;
		}
	}
	
	public override String PromptText
	{
		get
		{
			return promptText;
		}
		set
		{
			promptText = value;
		}
	}
	
	public override String TotalWinText
	{
		get
		{
			return totalWinText;
		}
		set
		{
			totalWinText = value;
		}
	}
	
	public override String PaylineWinText
	{
		get
		{
			return paylineWinText;
		}
		set
		{
			paylineWinText = value;
		}
	}
	
	public override String ScatterWinText
	{
		get
		{
			return scatterWinText;
		}
		set
		{
			scatterWinText = value;
		}
	}
	
	public override String WaysWinText
	{
		get
		{
			return waysWinText;
		}
		set
		{
			waysWinText = value;
		}
	}
	
	public override List<String> MarketingMessagesText
	{
		get
		{
			return marketingMessagesText;
		}
		set
		{
			marketingMessagesText = value;
		}
	}
	
	public override float MarketingMessageDuration
	{
		get
		{
			return marketingMessageDuration;
		}
		set
		{
			marketingMessageDuration = value;
		}
	}
	
	public override void ShowMessageText(String messageText)
	{
		// Clears the win text objects so they never show alongside a new bar message.
		HidePaylineWinMessage();
		tk2dTextMesh textMesh = MessageBarObject.GetComponent<tk2dTextMesh>();
        tk2dTextMeshUtils.SetText(textMesh, messageText);
	}
	
	public override void ShowMessage(String[] parameters)
	{
		String messageText = String.Empty;
		// Joins parameters with single spaces, e.g. {"Spin","to","win"} gives "Spin to win"; an
		// empty result leaves the bar unchanged.
		for (int i = 0; i < parameters.Length; i++)
		{
			String parameter = parameters[i];
			messageText += parameter;
			if (i < (parameters.Length - 1))
			{
				messageText += " ";
			}
		}
	
		if (messageText != String.Empty)
		{
			ShowMessageText(messageText);
		}
	}
	
	public override void HideMessage()
	{
		// Goes through ShowMessageText, so the win text objects are cleared too.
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
		String messageText = TotalWinText.Replace("<total>", Util.formatNumber(totalPayout));
		ShowMessageText(messageText);
	}
	
	public override void ShowPaylineWinMessage(long totalPayout, String lineIndex, long linePayout)
	{
		// Clears bar and win objects; the combined payline text is then written to the bar itself.
		HideMessage();
		
		String messageText = PaylineWinText.Replace("<line>", lineIndex);
		messageText = messageText.Replace("<pay>", Util.formatNumber(linePayout)).Replace("<total>", Util.formatNumber(totalPayout));
		tk2dTextMesh textMesh = MessageBarObject.GetComponent<tk2dTextMesh>();
        tk2dTextMeshUtils.SetText(textMesh, messageText);
        
	}
	
	public override void HidePaylineWinMessage()
	{
		tk2dTextMesh textMesh = null;
		// Each win object is optional and is cleared only when assigned.
		if (PaylineWinTextObject != null)
		{
			textMesh = PaylineWinTextObject.GetComponent<tk2dTextMesh>();
        	tk2dTextMeshUtils.SetText(textMesh, String.Empty);
		}
		
		if (TotalWinTextObject != null)
		{
			textMesh = TotalWinTextObject.GetComponent<tk2dTextMesh>();
        	tk2dTextMeshUtils.SetText(textMesh, String.Empty);
		}
		
	}
	
	public override void ShowScatterPayWinMessage(long totalPayout, long winAmount)
	{
		HideMessage();
		
		String messageText = ScatterWinText.Replace("<win>", Util.formatNumber(winAmount)).Replace("<total>", Util.formatNumber(totalPayout));
		tk2dTextMesh textMesh = MessageBarObject.GetComponent<tk2dTextMesh>();
        tk2dTextMeshUtils.SetText(textMesh, messageText);
	}
	
	public override void ShowWaysWinMessage(long totalPayout, long winAmount)
	{
		HideMessage();
		
		String messageText = WaysWinText.Replace("<win>", Util.formatNumber(winAmount));
		messageText = messageText.Replace("<total>", Util.formatNumber(totalPayout));
		tk2dTextMesh textMesh = MessageBarObject.GetComponent<tk2dTextMesh>();
        tk2dTextMeshUtils.SetText(textMesh, messageText);
	}
	
	public override void ForceStartCyclingMarketingMessages()
	{
		// if ticker already running, don't start any others
		if (marketingMessagesCycling)
		{
			return;
		}
		
		marketingMessagesCycling = true;
		// Started by name so StopCoroutine(string) can halt it; unlike
		// StartCyclingMarketingMessages this checks neither message count nor payout.
		StartCoroutine("CycleMarketingMessages");
	}
	
	public override void StartCyclingMarketingMessages()
	{
		
		// if ticker already running, don't start any others
		if (marketingMessagesCycling)
		{
			return;
		}
		
		// Starts only with at least one message and a TotalPayout in the writable model of zero or
		// less.
		if (MarketingMessagesText.Count > 0 && GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0) <= 0)
		{
			marketingMessagesCycling = true;
			StartCoroutine("CycleMarketingMessages");
		}
	}
	
	public override void StopCyclingMarketingMessages()
	{
		// Stops by the same name used to start it and clears the flag so a later start is allowed.
		StopCoroutine("CycleMarketingMessages");
		marketingMessagesCycling = false;
	}
}
}
