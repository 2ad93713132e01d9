/*
 * Static slot-spin events, each with an On* method that raises it. GetInstance returns the shared
 * instance through the EventManager base helper.
 */
using UnityEngine;



public class SlotsEventManager : EventManager
{	
	// Events

	public static event AutoSpinSetHandler AutoSpinSet = delegate(bool a) {};
	/// <summary>
	/// Like AutoSpinSet above, each event starts with an empty handler. The On* methods below can
	/// therefore invoke it with no null check, even when nothing has subscribed.
	/// </summary>
	public static event SpinButtonPressedHandler SpinButtonPressed = delegate() {};
	public static event SpinCompleteHandler SpinComplete = delegate(bool a) {};
	public static event SpinStartHandler SpinStart = delegate() {};

	public static SlotsEventManager GetInstance()
	{
		return GetInstance<SlotsEventManager, EventManager>( ref instance );
	}

	// Delegates

	public delegate void AutoSpinSetHandler(bool active);
	public delegate void SpinButtonPressedHandler();
	public delegate void SpinCompleteHandler(bool isFreeSpin);
	public delegate void SpinStartHandler();



	public static void OnAutoSpinSet( bool active )
	{
		AutoSpinSet( active );
	}

	public static void OnSpinButtonPressed()
	{
		SpinButtonPressed();
	}

	public static void OnSpinComplete( bool isFreeSpin )
	{
		SpinComplete( isFreeSpin );
	}

	public static void OnSpinStart()
	{
		SpinStart();
	}
}
