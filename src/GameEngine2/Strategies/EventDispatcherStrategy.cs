/*
 * Turns a string parameter array into a game event and hands it to the game manager's event
 * system. The first entry is the event name and the remaining entries, in order, become the event
 * data.
 */
using GameEngine2;
using System.Collections;
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
	public class EventDispatcherStrategy : AEventDispatcherStrategy
	{
		public EventDispatcherStrategy() : base()
		{
		}
		
		#region implemented abstract members of AEventDispatcherStrategy
		public override IEnumerator DispatchEvent( string[] parameters )
		{
			string eventName = string.Empty;
			// An empty array dispatches an event with an empty name and an empty data list.
			if ( parameters.Length > 0 )
			{
				eventName = parameters[ 0 ];
			}
			
			List<string> eventData = new List<string>();
			for ( int i = 1; i < parameters.Length; i ++ )
			{
				eventData.Add( parameters[ i ] );
			}

			GE2GameManager.GetInstance().Events.DispatchEvent( eventName, eventData );
			yield return null;
		}
		#endregion
	}
}
