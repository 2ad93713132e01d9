/*
 * Creates a sub-symbol allocator on a new game object and gives it the reel strategies of ReelSet
 * together with the progressive and bingo reel controllers, then forwards spin results to it.
 * ReelSet must be assigned before Init, and SpinResultRecieved does nothing until Init has created
 * the allocator.
 */
using System.Collections.Generic;
using UnityEngine;
using GameEngine2;
using DorveRo.MyVegas.Mobile.Slots.Meta.Progressive;

namespace GameEngine2.Strategies
{
	public class SubSymbolAllocatorAdapterStrategy : AViewStrategy
	{
        #region Properties
        protected SlotSubSymbolAllocator allocator = null;

		public ReelSetStrategy ReelSet { set; get; }

        #endregion

		public void Init()
		{
			GameObject allocatorGameObject = new GameObject();
			allocator = allocatorGameObject.AddComponent<SlotSubSymbolAllocator>();
			if (allocator != null)
			{
				List<ASlotReelStrategy> reelStrategies = ReelSet.SlotReelStrategies;
				List<IReelController> subsymbolControllers = new List<IReelController>();
				// Controllers are passed in this order: progressive first, then bingo.
				subsymbolControllers.Add(SlotsMetaControllers.GetInstance().SlotsProgressiveController);
				subsymbolControllers.Add(SlotsMetaControllers.GetInstance().BingoCtrl.ReelController);
				allocator.SetupForGE2Game(reelStrategies,subsymbolControllers);
			}
		}

		public void SpinResultRecieved()
		{
			if (allocator != null)
				allocator.SpinResultsReceived();
		}
	}
}
