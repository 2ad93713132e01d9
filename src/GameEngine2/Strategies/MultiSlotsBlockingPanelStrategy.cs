/*
 * Shows one blocking panel per reel set on a layout of several reel sets, and moves a win's
 * symbols to a highlight depth. Init builds one panel per reel set under that set's container and
 * records the starting z of each symbol. CyclePaylineOutcome picks the panel for the payline's
 * reel set and starts TraceSinglePayline. EndCycleOutcomes stops that trace, hides the panels and
 * returns each symbol to its recorded z. ShowBonusHighlight and HideBonusHighlight work as a pair
 * through the slotSymbolObjects and preZPos fields, so Hide must follow Show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameEngine2;

namespace GameEngine2.Strategies
{
  class MultiSlotsBlockingPanelStrategy : BlockingPanelStrategy
  {
    public AMultiSlotsReelSetUtilityStrategy MultiSlotsReelSetUtilityStrategy { get; set; }

    /// <summary>
    /// Reels in one reel set; multiplied by activePlayFieldIndex, it turns a reel position within a
    /// set into an index into SlotReelStrategies.
    /// </summary>
    protected int totalReelsPerGame;
    protected int activePlayFieldIndex;
    /// <summary>
    /// Copied from activePlayFieldIndex before each change, so CyclePaylineOutcome can hide the
    /// previous win's panel.
    /// </summary>
    protected int lastActivePlayFieldIndex = -1;
    protected int totalGamesDisplayed;
    /// <summary>
    /// Filled by Init in callback order, with non-null builds only; indexed by reel set index
    /// everywhere else.
    /// </summary>
    protected List<GameObject> blockingPanels = new List<GameObject>();

    /// <summary>
    /// Bonus symbols one reel set needs before ShowBonusHighlight raises them; that set's panel is
    /// shown either way.
    /// </summary>
    protected int minimumBonusHighlightSymbolCount = 3;
    public int MinimumBonusHighlightSymbolCount
    {
      get { return minimumBonusHighlightSymbolCount; }
      set { minimumBonusHighlightSymbolCount = value; }
    }

    protected Vector3 panelOffset = new Vector3(400.0f, 80.0f, 45.0f);
    public Vector3 PanelOffset
    {
      get { return panelOffset; }
      set { panelOffset = value; }
    }

    protected string blockingPanelBundle = "main";
    public string BlockingPanelBundle
    {
      get { return blockingPanelBundle; }
      set { blockingPanelBundle = value; }
    }
    
    public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
    {
      this.SlotReelStrategies = slotReelStrategies;
      this.ResolveSpeed = resolveSpeed;
      this.WaitTime = waitTime;

      // Without the reel set utility nothing else is set up: no panels, no saved z values and no
      // paylines.
      if (MultiSlotsReelSetUtilityStrategy == null)
      {
        yield break;
      }
      yield return StartCoroutine(MultiSlotsReelSetUtilityStrategy.Init(SlotReelStrategies.Count));

      totalGamesDisplayed = MultiSlotsReelSetUtilityStrategy.TotalReelSets();
      totalReelsPerGame = MultiSlotsReelSetUtilityStrategy.TotalReelsPerReelSet();

      for (int i = 0; i < totalGamesDisplayed; ++i)
      {
        yield return GameEngine2.GameObjectUtilities.BuildGameObject(BlockingPanelBundle,
          BlockingPanelPath,
          (GameObject returnValue) =>
          {
            if (returnValue != null)
            {
              // Each panel takes the layer of its reel set's container and stays hidden until a
              // win selects it.
              returnValue.gameObject.layer = MultiSlotsReelSetUtilityStrategy.GameObjectContainerList.GameObjects[i].layer;
              // Disable the pre-instatiated instance of the prefab
              returnValue.SetActive(false);
              blockingPanels.Add(returnValue);
            }
          },
          MultiSlotsReelSetUtilityStrategy.GameObjectContainerList.GameObjects[i],
          PanelOffset,
          GameObjectUtilities.LAYER.LAYER_16);
      }

      // symbolZOrders[r][s] holds the starting z of symbol s on reel r; EndCycleOutcomes restores
      // by the same indices, so the reel and symbol counts must match those seen here.
      symbolZOrders.Clear();
      foreach (ASlotReelStrategy reel in SlotReelStrategies)
      {
        List<float> singleReelZOrders = new List<float>();

        foreach (ASlotSymbolStrategy symbol in reel.SlotSymbolStrategies)
        {
          singleReelZOrders.Add(symbol.SlotSymbolObject.transform.localPosition.z);
        }

        symbolZOrders.Add(singleReelZOrders);
      }

      parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;
      
      yield return null;
    }

    protected void BlockingPanelsActive(bool active)
    {
      foreach(GameObject panelInstance in blockingPanels)
      {
        panelInstance.SetActive(active);
      }
    }

    protected void SetActivePlayField(int index)
    {
      lastActivePlayFieldIndex = activePlayFieldIndex;
      // A negative reel set index leaves blockingPanelInstance on the previously chosen panel.
      activePlayFieldIndex = MultiSlotsReelSetUtilityStrategy.ActivePlayfieldIndexFromPaylineIndex(index);
      if (activePlayFieldIndex >= 0)
      {
        blockingPanelInstance = blockingPanels[activePlayFieldIndex];
      }
    }

    public override IEnumerator EndCycleOutcomes()
    {
      // Stopping the trace first keeps its closing depth change from running after the reset
      // below.
      if (coroutine != null)
      {
        StopCoroutine(coroutine);
      }

      foreach (GameObject panel in blockingPanels)
      {
        panel.SetActive(false);
      }

      for (int i = 0; i < SlotReelStrategies.Count; ++i)
      {
        ASlotReelStrategy reel = SlotReelStrategies[i];
        for (int j = 0; j < reel.SlotSymbolStrategies.Count; ++j)
        {
          ASlotSymbolStrategy symbol = reel.SlotSymbolStrategies[j];

          symbol.SlotSymbolObject.transform.localPosition =
            new Vector3(symbol.SlotSymbolObject.transform.localPosition.x,
              symbol.SlotSymbolObject.transform.localPosition.y,
              symbolZOrders[i][j]);
        }
      }
      yield return null;
    }

    public override IEnumerator CyclePaylineOutcome(long[] winParameters)
    {
      SetActivePlayField((int)winParameters[0]);

      // The old panel is hidden only when the win moved to another reel set; a win in the same set
      // keeps its panel shown.
      if (lastActivePlayFieldIndex != activePlayFieldIndex)
      {
        blockingPanels[lastActivePlayFieldIndex].SetActive(false);
      }

      blockingPanelInstance.SetActive(true);

      coroutine = StartCoroutine(TraceSinglePayline((int)winParameters[0], (int)winParameters[2]));
      yield return coroutine;
    }

    protected override IEnumerator TraceSinglePayline(int paylineIndex, int paylineMask)
    {
      // Payline positions are per reel set: with 5 reels per set and reel set 2, positions 0-4 map
      // to reels 10-14.
      int reelValueOffset = activePlayFieldIndex * totalReelsPerGame;
      float preZPos = 0.0f;
      List<GameObject> slotSymbolObjects = new List<GameObject>();
      List<int> symbolIndecies = parsedPaylines[MultiSlotsReelSetUtilityStrategy.GetSinglePaylineIndex(paylineIndex)];

      for (int reelValue = 0; reelValue < symbolIndecies.Count; ++reelValue)
      {
        int reelIndex = reelValue + reelValueOffset;
        // Tests bit reelValue of paylineMask; mask 7 (binary 111) highlights positions 0, 1 and 2.
        // Each match moves the whole list gathered so far to HighlightingSymbolZ.
        if (((paylineMask & (1 << reelValue)) >> reelValue) == 1)
        {
          ASlotSymbolStrategy slotSymbol = SlotReelStrategies[reelIndex].GetSlotSymbol(symbolIndecies[reelValue]);
          slotSymbolObjects.Add(slotSymbol.SlotSymbolObject);
          preZPos = slotSymbol.SlotSymbolObject.transform.localPosition.z;
          adjustSymbolsDepth(slotSymbolObjects, HighlightingSymbolZ);
        }
        // Spreads resolveSpeed over the payline: resolveSpeed 1 on a 5-reel payline waits 0.2 s
        // per reel, matched or not.
        yield return new WaitForSeconds((resolveSpeed / symbolIndecies.Count) * 1);
      }

      // The subtracted term is zero, so this waits exactly WaitTime.
      yield return new WaitForSeconds(WaitTime - ((resolveSpeed * 1) - resolveSpeed));
      adjustSymbolsDepth(slotSymbolObjects, preZPos);
    }

    public override IEnumerator ShowBonusHighlight()
    {
      int gameIndex = 0;
      // Fields rather than locals, so HideBonusHighlight can lower the same symbols later.
      slotSymbolObjects = new List<GameObject>();
      List<GameObject> gameSymbolObjects = new List<GameObject>();
      preZPos = 0.0f;

      for (int reelIndex = 0; reelIndex < SlotReelStrategies.Count; ++reelIndex)
      {
        ASlotReelStrategy slotReel = SlotReelStrategies[reelIndex];
        for (int j = 0; j < slotReel.OutcomeSymbolsCount; ++j)
        {
          // Adding in the symbols that are to be shown
          ASlotSymbolStrategy slotSymbol = slotReel.SlotSymbolStrategies[slotReel.BeforeOutcomeSymbolsCount + j];
          string currentSymbolName = slotSymbol.CurrentSymbolName;

          if (currentSymbolName.Contains(BonusSymbolName))
          {
            gameSymbolObjects.Add(slotSymbol.SlotSymbolObject);
          }
        }

        // A group closes when reelIndex is a nonzero multiple of totalReelsPerGame or is the last
        // reel; then the panel at gameIndex is shown.
        if ((reelIndex > 0 && reelIndex % totalReelsPerGame == 0) || reelIndex == (SlotReelStrategies.Count - 1))
        {
          // Symbols are counted per reel set; highlighted ones are kept for HideBonusHighlight.
          blockingPanels[gameIndex].SetActive(true);

          if (gameSymbolObjects.Count >= MinimumBonusHighlightSymbolCount)
          {
            // Taken from the first symbol of each qualifying group, so after several groups
            // HideBonusHighlight restores all raised symbols to the last group's value.
            preZPos = gameSymbolObjects[0].transform.localPosition.z;
            adjustSymbolsDepth(gameSymbolObjects, HighlightingSymbolZ);
            slotSymbolObjects.AddRange(gameSymbolObjects);
          }
          gameSymbolObjects.Clear();

          // Set the variables for the next game
          ++gameIndex;
        }
      }
      yield return null;
    }

    public override IEnumerator HideBonusHighlight()
    {
      BlockingPanelsActive(false);
      adjustSymbolsDepth(slotSymbolObjects, preZPos);

      yield return null;
    }
  }
}
