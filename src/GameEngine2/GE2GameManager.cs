/*
 * Holds the running game's session state as a singleton: game name, meta info, reflection and
 * download handlers, a GameController, a GameModel and a shared GameEvents bus. TransitionToGame
 * sets these up only when the game list reports Version2 for that game name. Otherwise they keep
 * whatever values they had before. The unlock helpers read line-bet and auto-spin lists from
 * MetaInfo and scan them by level or index.
 */
using System;
using System.Collections.Generic;

namespace GameEngine2
{
	public class GE2GameManager : Singleton<GE2GameManager, GE2GameManager>   // <Type this, Type of Parent>
	{
		/// <summary>
		/// Static and set by OnApplicationQuit. WagerController.Destroy checks it before
		/// unregistering its events.
		/// </summary>
		static public bool isApplicationQuitting = false;

		public GameEvents Events { get; private set; }

		/// <summary>
		/// The controller is initialized with the game state before the model is created. Both are
		/// replaced on every call.
		/// </summary>
		private void InitializeGame( string gameName, object gameState, IMetaInfo metaInfo, IReflectionHandler reflectionHandler, Dorvero.IExternalDownloadHandler downloadHandler  )
		{
			this.GameName = gameName;
			this.MetaInfo = metaInfo;
            this.ReflectionHandler = reflectionHandler;
            this.DownloadHandler = downloadHandler;

			this.gameController = new GameController();
			this.gameController.Initialize(gameState);

			this.GameModel = new GameModel();
			this.GameModel.Initialize(gameName);
		}
        
		public string GameName { get; private set; }

		public GameModel GameModel { get; private set; }

		public IMetaInfo MetaInfo { get; private set; }

        public IReflectionHandler ReflectionHandler { get; set; }

        public Dorvero.IExternalDownloadHandler DownloadHandler { get; private set; }
		
		protected GameController gameController;

        //Singleton pattern override.  Can't be in static member inheritance for some reason.
        public new static GE2GameManager GetInstance()
        {
            // Events is created lazily here and not in InitializeGame, so callers get a non-null
            // Events only through this GetInstance.
            if (Instance.Events == null)
            {
                Instance.Events = new GameEvents();
            }

            return Instance;
        }

        // Different entry points for different game engine versions
        public void TransitionToGame( string gameName, object gameState, IMetaInfo metaInfo, IReflectionHandler reflectionHandler, Dorvero.IExternalDownloadHandler downloadHandler )
		{
			var gameVersion = global::CachedDataManager.Instance.GetController<GameListController>().getVersionByGameName(gameName);

			if (gameVersion == GameEngineCommonConfig.GameEngineVersion.Version2)
			{
				InitializeGame(gameName, gameState, metaInfo, reflectionHandler, downloadHandler);
			}
		}

		public List<MetaInfoUnlock> GetAutoSpinUnlocks()
		{
			return GetInstance().MetaInfo.getAutoSpinUnlocks();
		}

		public bool IsAutoSpinUnlockedAtLevel(int level)
		{
			List<MetaInfoUnlock> autoSpinUnlocks = GetAutoSpinUnlocks();
			// A null list counts as no unlocks. Otherwise the first entry whose level matches
			// decides the result.
			if (autoSpinUnlocks == null) return false;
				
			for(int i = 0; i < autoSpinUnlocks.Count; ++i)
			{
				if (autoSpinUnlocks[i].level == level)
				{
					return true;
				}
			}

			return false;
		}

		public int GetAutoSpinUnlockedAtLevel(int level)
		{
            List<MetaInfoUnlock> autoSpinUnlocks = GetAutoSpinUnlocks();
            if (autoSpinUnlocks == null) return 0;

            for (int i = 0; i < autoSpinUnlocks.Count; ++i)
			{
				if (autoSpinUnlocks[i].level == level)
				{
					// The unlock value is a long and is cast to int here. Returns 0 when no entry
					// has this level.
					return (int)autoSpinUnlocks[i].value;
				}
			}

			return 0;
		}


		//Same as above for line bet unlocks.

		public List<MetaInfoUnlock> GetLineBetUnlocks()
		{
			return GetInstance().MetaInfo.GetLineBetUnlocks();
		}

		public bool IsLineBetUnlockedAtLevel(int level)
		{
			List<MetaInfoUnlock> lineBetUnlocks = GetLineBetUnlocks();
            if (lineBetUnlocks == null) return false;

            for (int i = 0; i < lineBetUnlocks.Count; ++i)
			{
				if (lineBetUnlocks[i].level == level)
				{
					return true;
				}
			}

			return false;
		}

		public long GetLineBetUnlockedAtLevel(int level)
		{
			List<MetaInfoUnlock> lineBetUnlocks = GetLineBetUnlocks();
            if (lineBetUnlocks == null) return 0;
            
            for (int i = 0; i < lineBetUnlocks.Count; ++i)
			{
				if (lineBetUnlocks[i].level == level)
				{
					return lineBetUnlocks[i].value;
				}
			}

			return 0;
		}


		/// <summary>
		/// Index -1 selects the first bet. An index past the end, or -1 on an empty list, returns
		/// -1. With three bets, index 2 returns the third value and index 3 returns -1.
		/// </summary>
		public long getBetAtIndex(int index)
		{

			int returnNum = -1;
			List<MetaInfoUnlock> lineBets = GetLineBetUnlocks();
			if (lineBets == null) return returnNum;

			if( index == -1 )
			{
				if( lineBets.Count > 0 )
				{
					return lineBets[0].value;
				}
			}
			else
			{
				
				if( lineBets.Count > index )
				{
					return lineBets[index].value;
				}
			}
			return returnNum;
		}

		public void OnApplicationQuit()
		{
			isApplicationQuitting = true;
		}

        public StageConfig getCurrentStage()
        {
            // gameController is null until InitializeGame has run.
            return gameController.getCurrentStage();
        }

        public StageConfig getCurrentTransition()
        {
            return gameController.getCurrentTransition();
        }

        public GameController getGameController()
        {
            return gameController;
        }



	} // class GE2GameManager


}// namespace GameEngine2
