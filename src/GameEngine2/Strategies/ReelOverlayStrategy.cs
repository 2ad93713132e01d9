/*
 * Drives the reel overlay sub-strategies through init, run, resolve and hide, each against the
 * ReelColumnLockModelStrategy fetched from the game model. Hide resets the per-cycle flags and
 * subscribes to analytics log events, and a stop-spin event clears runReelOverlay. If stop spin
 * came before Run, Run resolves at once. If it came during Run, Run resolves after its loop. If it
 * came after Run finished, the handler starts Resolve itself.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2.ModelStrategies;
using static GameEngine2.GameEvents;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public class ReelOverlayStrategy : AReelOverlayStrategy
	{
		protected bool resolveComplete;
		protected bool runComplete;
		protected bool runReelOverlay = true; //This is set to false if stop spin is pressed.

		public ReelOverlayStrategy ()
		{

		}

		public override IEnumerator Init ()
		{
			ReelColumnLockModelStrategy model = GetReelColumnLockModel ();

			foreach ( AReelOverlaySubStrategy strat in ReelOverlaySubStrategies)
			{
				yield return StartCoroutine (strat.Init (model));
			}
			
		}

		/// <summary>
		/// Returns at once unless stop spin has been received. Each sub-strategy is re-initialised
		/// just before it resolves, one after another.
		/// </summary>
		protected IEnumerator Resolve ()
		{
			if(runReelOverlay)
			{
				yield break;
			}

			ReelColumnLockModelStrategy model = GetReelColumnLockModel ();
			
			foreach ( AReelOverlaySubStrategy strat in ReelOverlaySubStrategies)
			{
				yield return StartCoroutine (strat.Init (model));
				yield return StartCoroutine (strat.Resolve (model));
			}

			resolveComplete = true;
		}

		protected ReelColumnLockModelStrategy GetReelColumnLockModel ()
		{
			ReelColumnLockModelStrategy model = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<ReelColumnLockModelStrategy>(string.Empty, string.Empty, true);

			return model;
		}

		/// <summary>
		/// Stop spin arrives as an analytics log event. If Run has already finished, resolve now;
		/// if not, Run resolves when it starts or finishes.
		/// </summary>
		protected void Handle_ANALYTICS_LOG_EVENT (object eventData)
		{
			AnalyticsEventData analyticsEventData = eventData as AnalyticsEventData;

			// Only stop spin is acted on. Afterwards every registration of this object is dropped,
			// so a second stop spin in the same cycle goes unheard until Hide registers again.
			if (analyticsEventData.Handler == AnalyticsEventData.AnalyticsEventHandler.LogStopSpin)
			{
				runReelOverlay = false;

				if(runComplete)
				{
					StartCoroutine( Resolve ());
				}

				GE2GameManager.GetInstance ().Events.UnRegisterAll (this);//Don't care about anymore events
			}
		}
			
		public override IEnumerator Run ()
		{
			if (!runReelOverlay)
			{
				yield return StartCoroutine( Resolve ());
				yield break;
			}

			ReelColumnLockModelStrategy model = GetReelColumnLockModel ();

			foreach ( AReelOverlaySubStrategy strat in ReelOverlaySubStrategies)
			{
				yield return StartCoroutine( strat.Run(model));
			}

			runComplete = true;

			if (!runReelOverlay)
			{
				yield return StartCoroutine( Resolve ());
			}
		}

		public override IEnumerator Hide ()
		{
			runComplete = resolveComplete = false;
			runReelOverlay = true;

			// Clears any registration left from an earlier cycle before the new one is added at
			// the end of Hide.
			GE2GameManager.GetInstance ().Events.UnRegisterAll (this);//Reset all events. 

			foreach ( AReelOverlaySubStrategy strat in ReelOverlaySubStrategies)
			{
				yield return StartCoroutine( strat.Hide());
			}


			//Listen for stop spin pressed
			GE2GameManager.GetInstance ().Events.RegisterEvent (CoreEvents.ANALYTICS_LOG_EVENT, new EventDelegate (Handle_ANALYTICS_LOG_EVENT));
		}

		public void OnDestroy ()
		{
			if (!GE2GameManager.isApplicationQuitting)
			{
				GE2GameManager.GetInstance ().Events.UnRegisterAll (this);
			}
		}
	}
}
