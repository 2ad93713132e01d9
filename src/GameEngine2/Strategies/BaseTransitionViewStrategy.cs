using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using UnityEngine;

namespace GameEngine2.Strategies
{
    /// <summary>
    /// Each Transition*Complete method only raises its core event and then yields one frame.
    /// </summary>
    public class BaseTransitionViewStrategy : BaseViewStrategy
    {
		// important note. all IEnumerator functions with the Strategies namespace must be implemented as Coroutines via "yield return null;" at the end of each function unless specific action is being taken
		// and for convention.... do not set include "Strategies" or "Strategies." in the type for any of these functions
		// so the syntax is this: 
		//	public IEnumerator FunctionName(string[] stringParams)
		// and not this: 
		//	public IEnumerator Strateies.FunctionName(string[] stringParams)

		public IEnumerator TransitionInitComplete()
        {
            GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.TRANSITION_STATE_INIT_COMPLETE, null);
            yield return null;
        }

        public IEnumerator TransitionEnterComplete()
        {
            GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.TRANSITION_STATE_ENTER_COMPLETE, null);
            yield return null;
        }

        public IEnumerator TransitionLeaveComplete()
        {
            GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.TRANSITION_STATE_LEAVE_COMPLETE, null);
            yield return null;
        }

        /// <summary>
        /// Raises CHANGE_TRANSITION_STATE in place of the base CHANGE_STATE. It sends the first
        /// parameter, or an empty string when no parameters are given.
        /// </summary>
        public override IEnumerator SendStateTransition(string[] stringParams)
        {
            string param = string.Empty;
            if(stringParams.Length > 0)
            {
                param = stringParams[0];
            }
            GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.CHANGE_TRANSITION_STATE, param);
            yield return null;
        }
    }
}
