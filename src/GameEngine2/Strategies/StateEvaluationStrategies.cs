/*
 * Decides whether to request a state change. Evaluate reads a target state from its first
 * parameter and asks the subclass's EvaluateInternal. When that returns true it dispatches
 * CHANGE_STATE with that state, and it yields one frame either way. The auto-spin check reads a
 * remaining count from the game model, and the reveal check looks for a named aux entry on the
 * first possible wild feature.
 */
using System.Collections;

namespace GameEngine2.Strategies
{
	public abstract class AStateEvaluation : AViewStrategy
	{
		protected string StateTo = string.Empty;
		protected string TriggerObject = string.Empty;
		protected AStateEvaluation()
		{
		}

		public virtual System.Collections.IEnumerator Evaluate( string[] stringParams )
		{
			// The fields persist between calls, so parameters left out later keep the values from
			// an earlier call.
			if(stringParams.Length > 0)
			{
				StateTo = stringParams[0];
			}

			if(stringParams.Length > 1)
			{
				TriggerObject = stringParams[1];
			}

			if( EvaluateInternal() )
			{
				GE2GameManager.GetInstance().Events.DispatchEvent( GameEngine2.GameEvents.CoreEvents.CHANGE_STATE, StateTo );
			}
			yield return null;
		}
	
		public virtual System.Collections.IEnumerator CleanUp()
		{
			yield return null;
		}
		
		public abstract bool EvaluateInternal();
	}
	
	public class AutoSpinStateEvaluation : AStateEvaluation
	{
		public AutoSpinStateEvaluation()
		{
		}

		public override bool EvaluateInternal()
		{
			// True only for a positive AutoSpinsRemaining, with 0 passed as the fallback value.
			if( GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("AutoSpinsRemaining", 0) > 0 )
			{
				return true;
			}
			return false;
		}
	}

	public class RevealOutcomeStateEvaluation : AStateEvaluation
	{
		protected string AuxObject = string.Empty;

		public RevealOutcomeStateEvaluation()
		{
		}

		/// <summary>
		/// The second parameter is taken as the aux name instead of the trigger object.
		/// </summary>
		public override IEnumerator Evaluate( string[] stringParams )
		{
			if(stringParams.Length > 0)
			{
				StateTo = stringParams[0];
			}
			if(stringParams.Length > 1)
			{
				AuxObject = stringParams[1];
			}
			
			if( EvaluateInternal() )
			{
				GE2GameManager.GetInstance().Events.DispatchEvent( GameEngine2.GameEvents.CoreEvents.CHANGE_STATE, StateTo );
			}
			yield return null;
		}

		public override bool EvaluateInternal()
		{
			var rModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<ModelStrategies.RevealOutcomesModelStrategy>(string.Empty,string.Empty,true);
			bool bReturn = false;

			if(AuxObject != string.Empty)
			{
				if(rModel != null && rModel.PossibleWildFeature != null && rModel.PossibleWildFeature.Length > 0)
				{
					// Only the first possible wild feature is searched, and a missing model or an
					// empty feature array yields false.
					foreach(var fAux in rModel.PossibleWildFeature[0].Aux)
					{
						if(fAux == AuxObject)
						{
							bReturn = true;
							break;
						}
					}
				}
			}
			else
			{
				PSLog.LogError("BaseStateEvaluation Evaluate Requires Aux name to operate",true);
			}
			return bReturn;
		}
	}

}
