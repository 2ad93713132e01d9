using System.Diagnostics;
using System.Collections;
using System.Globalization;
using GameEngine2;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public class BaseViewStrategy : AViewStrategy
	{
		private IView view;

		public BaseViewStrategy() {}

        public IView View
        {
            get
            {
                return view;
            }
            set
            {
                view = value;
            }
        }

		// important note. all IEnumerator functions with the Strategies namespace must be implemented as Coroutines via "yield return null;" at the end of each function unless specific action is being taken
		// and for convention.... do not set include "Strategies" or "Strategies." in the type for any of these functions
		// so the syntax is this: 
		//	public IEnumerator FunctionName(string[] stringParams)
		// and not this: 
		//	public IEnumerator Strateies.FunctionName(string[] stringParams)
		public IEnumerator InitializationComplete()
		{
			Trace.TraceInformation("InitializationComplete CALLED");
			GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.INIT_COMPLETE, null);
			yield return null;
		}

		/// <summary>
		/// The first parameter is the wait in seconds. It defaults to 0.1. A value that is not a
		/// number makes float.Parse throw.
		/// </summary>
		public IEnumerator Wait(string[] stringParams)
		{
			float waitParam = 0.1f; // default to quick waits
			if(stringParams.Length > 0)
			{
				waitParam = float.Parse(stringParams[0], CultureInfo.InvariantCulture);
			}
			yield return new WaitForSeconds(waitParam);
		}

		public virtual IEnumerator SendStateTransition(string[] stringParams)
		{
			string StateTo = string.Empty;
			if(stringParams.Length > 0)
			{
				StateTo = stringParams[0];
			}
			GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.CHANGE_STATE, StateTo);
			yield return null;
		}

		public IEnumerator SendStageTransition(string[] stringParams)
		{
			GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.CHANGE_STAGE, stringParams);
			yield return null;
		}

		/// <summary>
		/// The parameters are [state, trigger]. The state transition fires only when the named
		/// trigger is set in the component model. A missing trigger or state is logged as an error
		/// and nothing is dispatched.
		/// </summary>
		public void EvaluateTrigger(string[] stringParams)
		{
			string ChangeState_Name = null;
			string TriggerName = null;
			if(stringParams.Length > 0)
			{
				ChangeState_Name = stringParams[0];
			}
			if(stringParams.Length > 1)
			{
				TriggerName = stringParams[1];
			}
			if(TriggerName != null)
			{
				if(GE2GameManager.GetInstance().GameModel.ComponentModel.getTriggered(TriggerName))
				{
					if(ChangeState_Name != null)
					{
						GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.CHANGE_STATE, ChangeState_Name);
					}
					else
					{
						Trace.TraceError("BaseViewStrategy:EvaluateTrigger Trigger returned true, but no state was found to transition to.");
					}
				}
			}
			else
			{
				Trace.TraceError("BaseViewStrategy:EvaluateTrigger Evaluate Requires a Trigger to operate");
			}
		}

		/// <summary>
		/// The parameters are [event name, payload, trigger]. The literal text "null" as the
		/// payload is sent as null. If a trigger name is given, the event is dispatched only when
		/// that trigger is set.
		/// </summary>
		public void DispatchEvent(string[] stringParams)
		{
			string FilterOut = null;
			string DispatchEvent_Name = null;
			string DispatchEvent_Data = null;
			if(stringParams.Length > 0)
			{
				DispatchEvent_Name = stringParams[0];
			}
			if(stringParams.Length > 1)
			{
				// This section must remain for backwards compatiblity. For now, nulling the string param.     
				FilterOut = stringParams[1];
				if (FilterOut == "null")
				{
					FilterOut = null;
				}
			}
			if(stringParams.Length > 2)
			{
				DispatchEvent_Data = stringParams[2];
			}
			// if we have no data to filter out then just dispatch, otherwise check the filter and dispatch if true
			if (DispatchEvent_Data == null)
			{
				GE2GameManager.GetInstance().Events.DispatchEvent(DispatchEvent_Name, FilterOut);
			}
			else if (GE2GameManager.GetInstance().GameModel.ComponentModel.getTriggered(DispatchEvent_Data))
			{
				GE2GameManager.GetInstance().Events.DispatchEvent(DispatchEvent_Name, FilterOut);
			}
		}
	}
}
