using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace GameEngine2
{
    /// <summary>
    /// Holds the wager state for the whole game in static fields, so every instance and every
    /// static helper reads and writes the same index. "LastBet" in PlayerPrefs stores the line-bet
    /// index, not a coin value.
    /// </summary>
    public class WagerController : AController
    {
        protected static int costToPlay;
        protected static int totalLines;
        protected static int sideWager;
        /// <summary>
        /// Index into the line-bet unlock list. It is kept in step with PlayerPrefs "LastBet" by
        /// every branch.
        /// </summary>
        protected static int wagerPerLineIndex;
        /// <summary>
        /// True only when the model supplied a CostDescription. Otherwise costToPlay is derived as
        /// paylines plus side wager.
        /// </summary>
        protected static bool shouldUseCostToPlay = false;

        // Types of wager changes we can run.
        public enum eWagerType
        {
            eNone,
            eBetValue,
            eBetRefresh,
            eBetIncrease,
            eBetDecrease,
            eBetMax,
            eBetCurrentMax,
            Slider,
            Progressive
        };

        //Change the wager per line.
        private void ChangeWagerLogic(object eventData)
        {
            #region Arg Validation
            eWagerType wagerType = eWagerType.eNone;
            int newWager = -1;    //-1 = Undefined

            //Accept a WagerType or an absolute Wager.
            if (eventData.GetType() == typeof (eWagerType))
            {
                wagerType = (eWagerType) eventData;
            }

            if (eventData.GetType() == typeof (int))
            {
                wagerType = eWagerType.eBetValue;
                newWager = (int) eventData;
            }

            #endregion Arg Validation

            //================================================
            //Generic Set Wager
            switch (wagerType)
            {
                case eWagerType.eNone:
                    break;
                case eWagerType.eBetValue:
                    // An int payload of -1 can't be told from "undefined", so it is ignored rather
                    // than looked up.
                    if (newWager == -1)
                    {
                        break;
                    }
                    else
                    {
                        // costToPlay must be current before GetIndexForValue, because the incoming
                        // value is a total wager (line bet times costToPlay).
                        setWagerValues();
                        int index = GetIndexForValue(newWager);
                        if (index != -1)
                        {
                            // An unmatched value leaves both untouched.
                            PlayerPrefs.SetInt("LastBet", wagerPerLineIndex = index);
                        }
                        // Returns rather than breaks, with the same effect, because nothing
                        // follows the switch.
                        return;
                    }
                case eWagerType.eBetRefresh:
                    wagerPerLineIndex = PlayerPrefs.GetInt("LastBet", 0);
                    break;
                case eWagerType.eBetIncrease:
                    {
                        int highestWIndex = GetHighestAchievedValidIndex();

                        // Increase stops at the highest index the player's level allows. At the
                        // top it is a no-op, so ATOMIC dispatches nothing.
                        if (wagerPerLineIndex + 1 <= highestWIndex)
                        {
                            // The assignment inside the call updates the field and the stored
                            // value in one step.
                            PlayerPrefs.SetInt("LastBet", wagerPerLineIndex = wagerPerLineIndex + 1);
                        }
                        break;
                    }

                case eWagerType.eBetDecrease:
                    if (wagerPerLineIndex - 1 >= GetLowestValidIndex())
                    {
                        PlayerPrefs.SetInt("LastBet", wagerPerLineIndex = wagerPerLineIndex - 1);
                    }
                    break;
                case eWagerType.eBetMax:
                    wagerPerLineIndex = GetHighestAchievedValidIndex();
                    PlayerPrefs.SetInt("LastBet", wagerPerLineIndex);
                    break;
                case eWagerType.eBetCurrentMax:
                    // Picks the largest index whose total bet fits the player's coins, capped at
                    // the level limit. It can be -1 when even the first bet is unaffordable. The
                    // validate result is not assigned back.
                    wagerPerLineIndex = GetLowestAffordableIndex();
                    ValidateWagerPerLineIndex(wagerPerLineIndex);
                    PlayerPrefs.SetInt("LastBet", wagerPerLineIndex);
                    break;
            }// switch (wagerType)
        }// ChangeWagerLogic(object eventData)
        
        private void Handle_CHANGE_WAGER(object eventData)
        {
            ChangeWagerLogic(eventData);
            GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.CHANGE_WAGER_COMPLETE,
                wagerPerLineIndex);
        } // Handle_CHANGE_WAGER(object eventData)

        //same as the above, but only fires CHANGE_WAGER_COMPLETE if the wager actually changed.
        private void Handle_CHANGE_WAGER_ATOMIC(object eventData)
        {
            // With no "LastBet" stored, GetInt falls back to 0, the same as the first index. A
            // change to or from index 0 on a fresh profile can look unchanged here.
            int preWager = PlayerPrefs.GetInt("LastBet");
            ChangeWagerLogic(eventData);
            int postWager = PlayerPrefs.GetInt("LastBet");
            
            // Compares stored indices.
            if (preWager != postWager) GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.CHANGE_WAGER_COMPLETE, wagerPerLineIndex);

        } // Handle_CHANGE_WAGER_ATOMIC(object eventData)

        #region Core Handlers
        private void Handle_MODEL_READY(object eventData)
        {
            // Wager values must be set before validation, and the clamped index is written back.
            // Later reads of "LastBet" then see a valid index.
            setWagerValues();
            wagerPerLineIndex = PlayerPrefs.GetInt("LastBet", 0);
            wagerPerLineIndex = ValidateWagerPerLineIndex(wagerPerLineIndex);
            PlayerPrefs.SetInt("LastBet", wagerPerLineIndex);
        }
        private void Handle_ON_DESTROY(object eventData)
        {
            Destroy();
        }
        #endregion

        public void Initialize()
        {
			// Get the events in one place to reflect where changes could be issued from.
            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.CHANGE_WAGER, Handle_CHANGE_WAGER);
			GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.CHANGE_WAGER_ATOMIC, Handle_CHANGE_WAGER_ATOMIC);
            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.MODEL_READY, Handle_MODEL_READY);
            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.ON_DESTROY, Handle_ON_DESTROY);
			// Restores the stored index before MODEL_READY validates it. Until then it may be out
			// of range.
			wagerPerLineIndex = PlayerPrefs.GetInt("LastBet", 0);
            
        }

        //at the end of a spin, make sure all of our bet values are up to date.
        public static void setWagerValues()
        {
            // A nullable read is used only to test presence. Any non-null value, even false,
            // selects the CostDescription branch.
            if (GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<bool?>("CostDescription_Exists", null) != null)
            {
                costToPlay = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("CostDescription_CostToPlay", 0);
                totalLines = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("CostDescription_PaylineCount", 0);
                sideWager = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("CostDescription_SideWager", 0);
                shouldUseCostToPlay = true;
            }
            else
            {
                totalLines = GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.NumberOfPaylines;
                sideWager = GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.SideWager;
                // For example, 25 paylines and a side wager of 5 give a cost to play of 30 per
                // unit of line bet.
                costToPlay = totalLines + sideWager;
                shouldUseCostToPlay = false;
            }
        }

        public override void Destroy()
        {
            // Skipped during quit so the manager singleton is not touched again while the app is
            // closing.
            if (!GE2GameManager.isApplicationQuitting)
            {
                GE2GameManager.GetInstance().Events.UnRegisterAll(this);
            }
        }

        // Takes in an index that could be higher than the highest index the player has achieved.  If that happens we force it to be the highest the player has achieved.
        public static int ValidateWagerPerLineIndex(int index)
        {
            List<MetaInfoUnlock> lineBetList = GE2GameManager.GetInstance().GetLineBetUnlocks();

            long[] validPaylineWagers = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement("ValidPaylineWagers", (long[])null);
            
            if(validPaylineWagers != null )
            {
                //protect against indices which are less than zero
                if(index < 0)
                {
                    index = 0;
                }

                //  First lets make sure the value is valid.

                //Get the line bet value from the unlock list for the index provided.
                long lineBetValue = 0;

                // Walks to the given index. An index past the list end leaves lineBetValue at 0.
                int i = 0;
                foreach(MetaInfoUnlock lineBetInfo in lineBetList)
                {
                    if(i == index)
                    {
                        lineBetValue = lineBetInfo.value;
                        break;
                    }
                    
                    ++i;
                }

                //Find this line bet value in the array of valid paylineWagers.
                int testIndex = Array.IndexOf(validPaylineWagers, lineBetValue);

                //If it's not in there, it's not valid 
                if(testIndex == -1)
                {
                    Trace.TraceWarning("WagerController.ValidateWagerPerLineIndex: The line bet value of " + lineBetValue + " is not in the ValidPaylineWagers array.");
                }

                // Protect against values to high or low.  Clamp them to the nearest valid line bet.  This is a little redundant since we already check all the valid unlock values in the next check, but this way we don't trigger an error
                if(lineBetValue < validPaylineWagers[0])
                {
                    lineBetValue = validPaylineWagers[0];
                }
                else if(lineBetValue > validPaylineWagers[validPaylineWagers.Length - 1])
                {
                    lineBetValue = validPaylineWagers[validPaylineWagers.Length - 1];
                }

                // Now lets make sure we have access to that value via player level.  

                bool wagerFound = false;
                i = 0;
                // Clamping may have replaced the value. It must still exist in the unlock list,
                // otherwise the index falls back to 0. A match returns the index of the matched
                // value.
                foreach (MetaInfoUnlock lineBetInfo in lineBetList)
                {
                    if (lineBetInfo.value == lineBetValue)
                    {
                        wagerFound = true;
                        break;
                    }

                    ++i;
                }

                //If we can't find it we're out of range and need to adjust the index to something valid
                if (wagerFound == false)
                {
                    Trace.TraceError("WagerController.ValidateWagerPerLineIndex: The line bet value of " + lineBetValue + " is not in the lineBets.Values list.");
                    return 0;
                }
                else
                {
                    return i;
                }

            }
            else
            {
                Trace.TraceError("WagerController.ValidateWagerPerLineIndex: could not load information for validPaylineWagers from SpinMetaDataModelStrategy.");
                return 0;
            }           
        }


        //Get the highest index which the player can choose based on player level
        public static int GetHighestAchievedValidIndex()
        {
            List<MetaInfoUnlock> lineBetList = GE2GameManager.GetInstance().GetLineBetUnlocks();

            // -1 means no unlock above the player's level was found. An unlock at index 0 above
            // the level also gives i - 1 = -1, which lands in the same fallback.
            int highestIndex = -1;  //Default to invalid range.

            //Find the highest level that hasn't been achieved
            int player_level = GE2GameManager.GetInstance().MetaInfo.getPlayerLevel();
            int i = 0;
            foreach(MetaInfoUnlock lineBetInfo in lineBetList)
            {
                if (lineBetInfo.level > player_level)
                {
                    // Assumes unlocks are sorted by ascending level. The entry before the first
                    // locked one is the highest usable. For example, levels 1, 5, 10 with player
                    // level 7 give index 1.
                    highestIndex = i - 1;
                    break;
                }
                ++i;
            }

            //If we didn't find anythigns larger than the player's current lvl, the higest index is the count.
            if (highestIndex == -1)
            {
                // An empty list gives -1 here, which validation then clamps to 0.
                highestIndex = lineBetList.Count - 1;
            }


            //Make sure the number doesn't violate the valid payline wagers
            highestIndex = ValidateWagerPerLineIndex(highestIndex);

            return highestIndex;
        }


        //Get the lowest valid index
        public static int GetLowestValidIndex()
        {
            return ValidateWagerPerLineIndex(0);
        }

        //Get the lowest index which is always affordable 
        public static int GetLowestAffordableIndex()
        {
            //Grab the configuration data
            List<MetaInfoUnlock> lineBetList = GE2GameManager.GetInstance().GetLineBetUnlocks();

            //Default to indecies that aren't valid
            int lowestAffordableIndex = -1;
            int highest_valid_index = GetHighestAchievedValidIndex();

            decimal currentCoins = GE2GameManager.GetInstance().MetaInfo.getPlayerCoins();

            foreach(MetaInfoUnlock lineBetInfo in lineBetList)
            {
                long lineBetValue = lineBetInfo.value;

                // The cast to long keeps the product from overflowing int. For example, a line bet
                // of 1000 with costToPlay 30 gives a total of 30000, compared against the coin
                // balance as decimal.
                long totalBet = lineBetValue * (long)costToPlay;

                // Stops at the first unaffordable entry, so this assumes line bets ascend in
                // value.
                if(totalBet <= currentCoins)
                {
                    lowestAffordableIndex++;
                }
                else
                {
                    break;
                }
            }

            if(lowestAffordableIndex > highest_valid_index)
            {
                return highest_valid_index;
            }

            return lowestAffordableIndex;
        }

        //Get the index which corresponds to the value
        //If there is no such index return -1;

        public static int GetIndexForValue(int value)
        {
            List<MetaInfoUnlock> lineBetList = GE2GameManager.GetInstance().GetLineBetUnlocks();

            for(int i = 0; i < lineBetList.Count; ++i)
            {
                // Matches a total wager, line bet times costToPlay. The product is long, and value
                // is widened to compare. The first match wins on duplicates.
                if(lineBetList[i].value * costToPlay == value)
                {
                    return i;
                }
            }

            return -1;
        }


        public static int getCurretnWagerPerLineIndex()
        {
            return wagerPerLineIndex;
        }

        // Get the players current wager per line value.
        public static int GetCurrentWagerPerLine()
        {
            //Grab the configuration and meta data.
            List<MetaInfoUnlock> lineBetList = GE2GameManager.GetInstance().GetLineBetUnlocks();

            int index = 0;
			foreach (MetaInfoUnlock lineBetInfo in lineBetList)
			{
				if (index == wagerPerLineIndex)
				{
					// Truncates to int. Line-bet values above int.MaxValue wrap.
					return (int)lineBetInfo.value; 
				}

				index++;
			}

            // An index outside the list, including -1, yields a line bet of 0.
            return 0;
        }

        //The next set of methods are mostly mirrors of methods already on the GE2GameManager.  They are implemented here to get around testing dependencies.
        public static int GetTotalLines()
        {
            return totalLines;
        }

        // Get the side wager
        public static int GetSideWager()
        {
            return sideWager;
        }

        public static int GetWagerPerLineIndex()
        {
            return wagerPerLineIndex;
        }

        public static bool getShouldUseCostToPlay()
        {
            return shouldUseCostToPlay;
        }

        //Get the cost to play in chips
        public static int GetCostToPlay()
        {
            return costToPlay;
        }


    } //class WagerController : AController

}// namespace GameEngine2
