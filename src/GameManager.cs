using DorveRo.LiteConfig;
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : GameManagerBase
{
    public List<GameCardData> GameCardConfigs { get; private set; }

    TimeSpan playerDeltaTime;
    private DorveRo.MyVegas.Mobile.Network.Models.Unlockables Unlockables;

    /// <summary>
    /// These are the defaults used when no GameCardConfig promo is found. promoSlot is an insertion
    /// index into the ordered normal list.
    /// </summary>
    int promoLevel = 2;
    int promoSlot = 2;
    int NumberPromoCards = 1;

    public GameManager() 
    {
    }

    public void Awake()
    {
        GameCardConfigs = new List<GameCardData>();
    }

    public static GameManager GetInstance()
    {
        return Manager.GetInstance<GameManager, GameManagerBase>(ref instance);
    }    

    public void SetupGameCards(List<IPromo> promos, GarvetraDataModel datamodel)
    {
        GameCardConfigs.Clear();
        var promoCount = 0;
        //prep gamecards
        //for specific promos we check for the game card promo in order to get the rig order of games and the level and slot
        var promoToApply = promos.Where(x => x.Id.Contains("GameCardConfig")).FirstOrDefault();
        if (promoToApply != null)
        {
            promoLevel = datamodel.PromolevelFromSegment(promoToApply.Group);
            promoSlot = datamodel.PromoSlotFromSegment(promoToApply.Group);
            foreach (var item in datamodel.GameCardsFromSegment(promoToApply.Group))
            {
                GameCardConfigs.Add(new GameCardData(item));
            }
        }

        // promoCount is always 0 here, so this branch runs whenever the promo gave no cards, and
        // then loads the "Default" segment.
        if (GameCardConfigs.Count == promoCount)
        {
            //if after going through the promos we still don't have any game card configs then our promo is out of date and we should use the default
            //leave this Error as a PSLog.LogError since we rely on this message in other jenkins jobs
            PSLog.LogError("Couldn't find game card promo group, loading Default game cards");
            foreach (var item in datamodel.GameCardsFromSegment("Default"))
            {
                GameCardConfigs.Add(new GameCardData(item));
            }     
        }

        if (GameCardConfigs.Count ==0)
        {
            PSLog.LogError("Unable to load game cards, GameCardConfigs list is Empty");         
        }

        // Only the "AllRandom" group gets the saved or shuffled order. Every other group gets the
        // scheduled ordering.
        if (GameCardConfigs != null && promoToApply != null && promoToApply.Group == "AllRandom") //test group
            SetupRandomGameCardTest();
        else
            OrderGameCards();

    }

    public void OrderGameCards()
    {
        List<GameCardData> normal = new List<GameCardData>(); //for the cards in the Normal state
        List<GameCardData> promo = new List<GameCardData>();//for the cards that are to be scheduled
        List<GameCardData> comingsoon  = new List<GameCardData>();//for the cards in comingSoon state
        
        foreach (GameCardData card in GameCardConfigs)
        {                             
            // A Scheduled card without a release date falls through to the normal list.
            if(card.Availability == DorveRo.LiteConfig.Availability.Scheduled && card.ReleaseDate != DateTime.MinValue)
            {
                promo.Add(card);//save the promos for later
            }
            else if (card.Availability == DorveRo.LiteConfig.Availability.ComingSoon)
            {
                comingsoon.Add(card);
            }
            else
            {
                normal.Add(card);
            }
        }
        // rearrange game card orders (this is done incase the data is corrupted or not fitting the order)
        normal = normal.OrderBy(x => x.DisplayOrder).ToList();
        // Sorts newest release first, by date only; the time of day is ignored.
        promo = promo.OrderByDescending(x => x.ReleaseDate.Year).ThenByDescending(x => x.ReleaseDate.Month).ThenByDescending(x => x.ReleaseDate.Day).ToList();

        DateTime currServerTime = TimeManager.GetInstance().GetLastServerTime();

        int releasedPromoGames = 0;
        if (promo.Count > 0)
        {
            int maxPromos = 0;
            foreach (var card in promo)
            {
                //just add any that were released
                if (currServerTime > card.ReleaseDate && releasedPromoGames < NumberPromoCards)//re-using promo level and promo slot cause these are the same used in segments, eg. promoSegement == releaseDate
                {
                    card.Availability = Availability.Available;
                    card.UnlockLevel = promoLevel;
                    normal.Insert(promoSlot + releasedPromoGames, card);
                    releasedPromoGames++;
                }
                else if (currServerTime < card.ReleaseDate)//anything that has not been released (in the scheduled array) is placed in the coming soon array (at the front of the coming soon games)
                {
                    card.Availability = Availability.ComingSoon;
                    // Because the list runs newest first, inserting each at index 0 leaves the
                    // soonest release first. For example, Mar then Feb becomes Feb, Mar.
                    comingsoon.Insert(0, card);
                }
                else
                {
                    card.Availability = Availability.Available;
                    // Each further extra card is inserted before the ones already added. With
                    // newest first, extras end up oldest to newest at the tail.
                    normal.Insert(normal.Count - maxPromos,card);//any extra promos are placed at the end of the array
                    maxPromos++;

                }
            }
        }
        //this can hit either if we didn't have any releases and we want to use the last released game as our promo game or if we just have too many relased games and not enough slots for all of them
        if(promo.Count ==0 || (releasedPromoGames == 0 && NumberPromoCards > 0))
        {
            if (normal.Count > 0)
            {
                GameCardData lastReleasedGame = normal[normal.Count - 1];//the last released game is our placeholder
                normal.Remove(lastReleasedGame);
                lastReleasedGame.Availability = Availability.Available;
                lastReleasedGame.UnlockLevel = promoLevel;
                normal.Insert(promoSlot, lastReleasedGame); // at the moment we are only doing 1 but we expect 2 promos in the future (2 promo slots on the panel)
            }
        }
        //placing the remaining games to fill up the rows of 3 and filling up the last spot regardless if it is a comingsoon game.
        while (normal.Count%3!=0 || (comingsoon.Count >=3 && normal[normal.Count - 1].Availability != Availability.ComingSoon))
        {
            if (comingsoon.Count > 0)
            {
                normal.Add(comingsoon[0]);
                comingsoon.RemoveAt(0);
            }
            else
            {
                break;
            }
        }

        // This replaces the list instead of editing it, so references to the old GameCardConfigs
        // keep the unordered cards.
        GameCardConfigs =  new List<GameCardData>(normal);
    }

    public GameCardData GetGameCard(string name)
    {
        foreach (var g in GameCardConfigs)
        {
            // The id match ignores case.
            if(string.Compare(name, g.GameId, true) == 0)
            {
                return g;
            }
        }
        return null;
    }

    public override bool IsAnyUnlockAtLevel(int level)
    {
        bool featureOrGameUnlockedAtLevel = IsGameUnlockedAtLevel(level);
        bool hasMLMUnlockedAtLevel = IsMLMUnlockedAtLevel(level);

        return (featureOrGameUnlockedAtLevel || hasMLMUnlockedAtLevel || Unlockables.IsAnyUnlockAtLevel(level));
    }
    public void SetUnlockables(DorveRo.Network.Models.Unlockables unlockables)
    {
        Unlockables = new DorveRo.MyVegas.Mobile.Network.Models.Unlockables(unlockables);                
    }
    public void SetUnlockables(DorveRo.MyVegas.Mobile.Network.Models.Unlockables unlockables)
    {
        Unlockables = unlockables;
    }

    // Checks all the game card unlock level to see if any game is unlocked at the provided level
    public override bool IsGameUnlockedAtLevel(int level)
    {
        // This reads the singleton's list, not necessarily this instance's.
        return (GetInstance().GameCardConfigs.Where(x => x.UnlockLevel == level).Any());
    }

    // Checks all the game card unlock level to see if a MLM game is unlocked at the provided level
    public bool IsMLMUnlockedAtLevel(int level)
    {
        return (LiteConfigAdapter.Instance.DataModel.MegaLuckyCards().Where(x => x.UnlockLevel == level).Any());        
    }

    public bool IsMLMFirstUnlockedAtLevel(int level)
    {
        var mlmUnlocks = LiteConfigAdapter.Instance.DataModel.MegaLuckyCards().OrderBy(x => x.UnlockLevel);
        // First throws when there are no MegaLucky cards, so the config must hold at least one.
        return mlmUnlocks.First().UnlockLevel == level;
    }
    
    // Return the game name as a string for the provided unlock level
    public override string GetGameUnlockedAtLevel(int level)
    {
        string gameId = GetInstance().GameCardConfigs.Where(x => x.UnlockLevel == level).FirstOrDefault()?.GameId;       
        // Scene names need these exact capitalisations. Other ids are returned as stored, and null
        // when no card unlocks at the level.
        switch (gameId?.ToLower())
        {
            case ("chinamystery"):
                gameId = "Chinamystery"; 
                break; // scene name has capital first letter
            
            case ("maskedballnights"):
                gameId = "Maskedballnights";
                break;
        }
        return gameId;
    }

    // Unlockables (Autospins) 
    public IUnlockablesUnlockable<int> GetAutoSpinUnlocks()
    {
        return Unlockables.Autospins;
    }
    
    public bool IsAutoSpinUnlockedAtLevel(int level)
    {
        var autoSpinUnlocks = GetAutoSpinUnlocks();
        return (null != autoSpinUnlocks && autoSpinUnlocks.IsUnlockAtLevel(level));
    }
    
    public int GetAutoSpinUnlockedAtLevel(int level)
    {
        var autoSpinUnlocks = GetAutoSpinUnlocks();
        return autoSpinUnlocks.GetUnlockValueAtLevel(level);
    }

    // Unlockables (LineBets)
    public IUnlockablesUnlockable<long> GetLineBetUnlocks()
    {
        return Unlockables.LineBets;
    }
    
    public bool IsLineBetUnlockedAtLevel(int level)
    {
        var lineBetUnlocks = GetLineBetUnlocks();
        return lineBetUnlocks.IsUnlockAtLevel(level);
    }
    
    public long GetLineBetUnlockedAtLevel(int level)
    {
        var lineBetUnlocks = GetLineBetUnlocks();
        return lineBetUnlocks.GetUnlockValueAtLevel(level);
    }
    
    public string GetSpinWinningLevel(decimal amount, bool useWager = true)
    {
        // With useWager set, the win is turned into a multiple of the last wager, for example 500
        // on a 50 wager gives 10; before any wager (a bonus opened before a spin) the win is taken as it is.
        decimal winningValue = useWager && GetLastWageredAmount() != 0 ? amount / GetLastWageredAmount() : amount;
        var slotsState = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)metaData.GetState("SlotsState");
        if (slotsState != null)
        {
            long threshhold = long.MaxValue;
            int index = -1;
            for (int i = 0; i < slotsState.celebrationThreshHolds.Length; i++)
            {
                var val = slotsState.celebrationThreshHolds[i].threshHold;
                // This picks the smallest threshold strictly above the win value; its level names
                // the celebration tier.
                if (winningValue < val && val < threshhold)
                {
                    index = i;
                    threshhold = val;
                }
                if (index >= slotsState.celebrationThreshHolds.Length)
                {
                    index = slotsState.celebrationThreshHolds.Length - 1;
                }
            }
            // When no threshold exceeds the win, the last entry of the array is used.
            if (index < 0)
            {
                index = slotsState.celebrationThreshHolds.Length - 1;
            }
            return slotsState.celebrationThreshHolds[index].level;
        }
        // This fallback tier is used when no slots state is present.
        return "Win_01";
    }

    public void SetupRandomGameCardTest()
    { 
        GameCardData firstCard = new GameCardData();//game next to Piggy's cards 
        GameCardData secondCard = new GameCardData(); //card on the top row that is first
        GameCardData slot3Card = new GameCardData(); // card that moves to slot 3 (the top games)

        List<GameCardData> comingsoon = new List<GameCardData>();

        var cardSettings = UnityEngine.PlayerPrefs.GetString("GameCardOrder", string.Empty); // get the saved configs

        if (cardSettings != null && cardSettings != string.Empty)//check to see if we have any saved data
        {
            var playerCardOrder = ParseCardOrderStringJson(GameCardConfigs, cardSettings);// get the game card data from the save

            int comingSoonCardsCount = 0;

            foreach (GameCardData card in GameCardConfigs)
            {
                if (card.Availability == Availability.ComingSoon)
                {
                    comingsoon.Add(card);//add all the coming soon games to a list
                }
            }

            foreach(GameCardData card in playerCardOrder)
            {
                if(card.Availability == Availability.ComingSoon)
                {
                    comingSoonCardsCount = comingSoonCardsCount + 1;
                }
            }
            //the coming soon card state may change when game cards are updated so we are stripping them from the save data and have already added them to the list
            if( playerCardOrder.Count > 0)
            playerCardOrder.RemoveRange(playerCardOrder.Count - comingSoonCardsCount, comingSoonCardsCount);
            
            GameCardData firstSavedCard = new GameCardData();
            if (GameCardConfigs.Count > 2  && playerCardOrder.Count >2)
            {
                firstCard = GameCardConfigs[2];//the new card that needs to take the place of old card
                firstSavedCard = playerCardOrder[2];//the old card that will get moved

                if (firstCard.GameId != firstSavedCard.GameId)
                {
                    playerCardOrder.Remove(firstCard);//the parsed order already holds the current cards, so both leave their old places
                    playerCardOrder.Remove(firstSavedCard);
                    playerCardOrder.Insert(Math.Min(2, playerCardOrder.Count), firstCard);//since the old card was moved from this position we can replace it with the new card
                    // Random.Range with ints excludes the maximum, so the displaced card lands at
                    // an index from 1 to Count-1.
                    playerCardOrder.Insert(UnityEngine.Random.Range(1, playerCardOrder.Count), firstSavedCard);//the old card can be moved to any other position in the row of 3
                }
                                
            }           

            playerCardOrder.AddRange(comingsoon); //add back the coming soon games to the end
            GameCardConfigs = new List<GameCardData>(playerCardOrder); // this allows the coming soon games to be updated even though they are at the end of the list
            // The merged order is saved again so that the next session starts from it.
            SaveGameCardOrder();

        }
        else//first time players with no prefs saved
        {

            if (GameCardConfigs.Count > 2)
            {
                firstCard = GameCardConfigs[2];
                GameCardConfigs.RemoveAt(2);
            }
            if (GameCardConfigs.Count > 0)
            {
                secondCard = GameCardConfigs[0];
                GameCardConfigs.RemoveAt(0);
            }
            int comingSoonCardCount = 0;
            foreach(var card in GameCardConfigs)
            {                
                if (card.Availability == Availability.ComingSoon)
                {
                    comingsoon.Add(card);//add all the coming soon games to a list
                    comingSoonCardCount = comingSoonCardCount + 1;
                }
            }
            
            GameCardConfigs.RemoveAll(x => x.Availability == Availability.ComingSoon);//remove all the comming soon games

            // This shuffles what is left after removing the original cards at indexes 2 and 0. Its
            // first card takes index 1.
            var randomCards = RandomizeGameCardList();
            if(randomCards.Count >0)
            {
                slot3Card = randomCards[0];//the top game thats before the row of 3
                randomCards.RemoveAt(0);
            }

            GameCardConfigs.Clear();
            // Final layout: the old first card, then the random card, then the old third card,
            // then the shuffled rest, then coming-soon cards.
            GameCardConfigs.Add(secondCard);          
            GameCardConfigs.Add(slot3Card);
            GameCardConfigs.Add(firstCard);                      
            GameCardConfigs.AddRange(randomCards);          
            GameCardConfigs.AddRange(comingsoon); // GamecardConfigs now contains newely randomized list with the comingsoon games
                                                  //we no longer modify the lite config database.
            SaveGameCardOrder();

        }

    }
    //This function takes a list of cards and rearranges them
    public List<GameCardData> RandomizeGameCardList()
    {
        List<GameCardData> listCopy = new List<GameCardData>(GameCardConfigs);//copy the list
                                                                              //now we just need to randomize it
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);

        // This is a Fisher–Yates shuffle. Swapping with an index from i to Count-1 gives each
        // order equal odds.
        for (int i = 0; i < listCopy.Count; i++)
        {
            GameCardData temp = listCopy[i];
            int randomIndex = UnityEngine.Random.Range(i, listCopy.Count);

            listCopy[i] = listCopy[randomIndex];
            listCopy[randomIndex] = temp;
        }

        return listCopy;
    }

    public List<GameCardData> ParseCardOrderStringJson(List<GameCardData> GameCards,  string cardOrderString)
    {
        List<GameCardData> parsedOrder = new List<GameCardData>();

        // The JSON must have been written by SaveGameCardOrder under the key "GameCardOrder".
        GameCardOrderStates cardOrder = UnityEngine.JsonUtility.FromJson<GameCardOrderStates>(cardOrderString);
        foreach (var o in cardOrder.gameCardOrderStates)
        {
            var current = GameCards.Find(x => x.GameId == o.GameId);
            if (current != null && !parsedOrder.Contains(current))
                parsedOrder.Add(current);
        }
        parsedOrder.AddRange(GameCards.Where(x => !parsedOrder.Contains(x)).ToList());
        
        return parsedOrder.Where(x => x.Availability != Availability.ComingSoon).Concat(parsedOrder.Where(x => x.Availability == Availability.ComingSoon)).ToList();
    }

    public void SaveGameCardOrder()
    {     
        GameCardOrderStates states = new GameCardOrderStates(GameCardConfigs);
        // The current GameCardConfigs order is stored, including the coming-soon cards at the end.
        UnityEngine.PlayerPrefs.SetString("GameCardOrder", UnityEngine.JsonUtility.ToJson(states));
    }

}

[System.Serializable]
public class GameCardOrderStates
{
    public List<GameCardData> gameCardOrderStates;

    public GameCardOrderStates(List<GameCardData> states)
    {
        gameCardOrderStates = states;
    }
}
