/*
 * Writes an inspector-chosen value, either an IAP percentage or a jackpot amount, into the
 * tk2dTextMesh on the same object, with EventManager formatting the text. Only jackpot labels
 * subscribe to later updates.
 */
using UnityEngine;

public class LocalizeDynamicText : MonoBehaviour 
{
	public enum dynamicTypes
	{
		highestPercentageValue,
		highestJackpotValue
	}

	public dynamicTypes type = dynamicTypes.highestPercentageValue;

	void Start () 
	{
		tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
		// Without a tk2dTextMesh nothing is written and no subscription is made.
		if ( textMesh != null )
		{
			switch (type) 
			{
				case dynamicTypes.highestPercentageValue:
					{
						// Percentage labels only update here and through OnIAPProductsRecieved.
						EventManager.OnIAPValuePercentage(textMesh);
						break;
					}
				
				case dynamicTypes.highestJackpotValue:
					{
						EventManager.OnJackpotValue(textMesh);
						// Subscribes after the first fill so later jackpot changes redraw the
						// label; OnDestroy unsubscribes.
						EventManager.SetJackpotValueUpdated += OnJackpotValueUpdated;
						break;
					}
				default:
					{
						break;
					}
			}
		}
	}
	
	public void OnIAPProductsRecieved()
	{
		tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
		if ( textMesh != null )
		{
			EventManager.OnIAPValuePercentage(textMesh);
		}
	}
	
	void OnDestroy()
	{
		// This runs for every type, and removing a handler that was never added does nothing.
		EventManager.SetJackpotValueUpdated -= OnJackpotValueUpdated;
	}
	
	public void OnJackpotValueUpdated()
	{
		tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
		if ( textMesh != null )
		{
			EventManager.OnJackpotValue(textMesh);
		}
	}
	
}
