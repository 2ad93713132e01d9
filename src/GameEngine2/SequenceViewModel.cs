/*
 * Holds a parsed sequence as an ordered list of steps, each binding a strategy component's method
 * to a cached delegate. The constructor picks the delegate shape from the method's return type
 * (IEnumerator or not) and from whether it takes parameters. callMethod invokes that delegate and
 * starts IEnumerator methods as coroutines on the strategy object. SequenceProcessor uses
 * isStarted and isCompleted to track each step.
 */
using System;
using System.Collections.Generic;
using GameEngine2.Strategies;
using System.Reflection;
using UnityEngine;
using System.Collections;
using System.Diagnostics;

namespace GameEngine2
{
	public class SequenceViewModel
	{
		public List<SingleSequenceViewModel> sequenceList = new List<SingleSequenceViewModel>();
		
		public SequenceViewModel ()
		{
		}
	}

	public class SingleSequenceViewModel {

		public string unparsedSequence;
		public EvaluationType evaluationType;

		public AViewStrategy strategyObject;
		public MethodInfo methodInstance;
		public Delegate cachedMethodInstance;

		public string inheritedBase;
		public bool isStarted;
		public bool isCompleted;
		public bool isIEnum;
		public bool hasParams;
		public object[] paramList;
		
		public SingleSequenceViewModel(EvaluationType Type, AViewStrategy Strategy, MethodInfo Method, string[] Params, string Sequence = null, string inheritedBase = "")
		{
			evaluationType = Type;
			strategyObject = Strategy;
			methodInstance = Method;
			unparsedSequence = Sequence;
			this.inheritedBase = inheritedBase;

			// The string array is wrapped as the delegate's single string[] argument; with no
			// params, an empty array is passed instead.
			if (Params != null && Params.Length > 0)
			{
				paramList = new object[] { Params };
			}
			else
			{
				paramList = new object[] { new string[0] };
			}

			Type delegateType = null;
			// first we check if method is a ienum and what parameters it has
			if (Method.ReturnType == typeof(IEnumerator))
			{
				isIEnum = true;

				// Any parameter count above zero is treated as one string[] parameter.
				if (Method.GetParameters().Length > 0)
				{
					hasParams = true;
					delegateType = typeof(Func<string[], IEnumerator>);
				}
				else
				{
					delegateType = typeof(Func<IEnumerator>);
                }
				
			} else 
			{
				// if not a ienum we check for parameters.
				if (Method.GetParameters().Length > 0)
				{
					hasParams = true;
					delegateType = typeof(Action<string[]>);
				}
				else
				{
					delegateType = typeof(Action);
				}
			}
			// create the delegate
			try
			{
				// On a failed bind the delegate stays null and SequenceController leaves the step out.
				cachedMethodInstance =  Delegate.CreateDelegate(delegateType, Strategy, Method, true);
			}
			catch (Exception e)
			{
				Trace.TraceError("Method: [" + Strategy.GetType().Name + "::" + Method.Name + "] Cound not be bound. Exception: " + e.Message);
			}
		}
		
		/**
		 * Call the correct method here (if a coroutine, return the value).
		 */
		public Coroutine callMethod()
		{
			// Returns null for non-IEnumerator methods, which run at once and are marked complete
			// here. For IEnumerator methods, isCompleted is left for the caller to set.
			Coroutine result = null;
			
			if (isIEnum)
			{
				if (hasParams)
				{
					result = strategyObject.StartCoroutine(cachedMethodInstance.DynamicInvoke(paramList) as IEnumerator);
				} else 
				{
					result = strategyObject.StartCoroutine(cachedMethodInstance.DynamicInvoke(new object[0]) as IEnumerator);
				}

			}
			else
			{
				if (hasParams)
				{
					cachedMethodInstance.DynamicInvoke(paramList);
				} else 
				{
					cachedMethodInstance.DynamicInvoke(new object[0]);
				}

				isCompleted = true;
			}
			
			return result;
		}

	}
}
