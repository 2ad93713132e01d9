/*
 * Shows the pay of a winning payline as a number on the last matching symbol of that payline, with
 * one value object per reel set. Init builds those objects hidden under each reel set's container
 * and reads the stage's paylines. CyclePaylineOutcome selects the object for the win's reel set
 * and runs TraceSinglePayline, which positions, fills and grows the object, then hides it halfway
 * through the closing wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
  class MultiSlotsPaylineValueStrategy : PaylineValueStrategy
  {
    public AMultiSlotsReelSetUtilityStrategy MultiSlotsReelSetUtilityStrategy { get; set; }

    protected int totalReelsPerGame;
    protected int activePlayFieldIndex;
    protected int totalGamesDisplayed;
    /// <summary>
    /// One value object per reel set, indexed like the reel set containers.
    /// </summary>
    protected List<GameObject> paylineValueObjects = new List<GameObject>();

    public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
    {
      this.SlotReelStrategies = slotReelStrategies;
      this.ResolveSpeed = resolveSpeed;
      this.WaitTime = waitTime;

      if (MultiSlotsReelSetUtilityStrategy == null)
      {
        yield break;
      }
      yield return StartCoroutine(MultiSlotsReelSetUtilityStrategy.Init(SlotReelStrategies.Count));
      totalGamesDisplayed = MultiSlotsReelSetUtilityStrategy.TotalReelSets();
      totalReelsPerGame = MultiSlotsReelSetUtilityStrategy.TotalReelsPerReelSet();

      for (int i = 0; i < totalGamesDisplayed; ++i)
      {
        yield return GameEngine2.GameObjectUtilities.BuildGameObject(EffectBundleName, EffectPathName,
          (GameObject returnValue) =>
          {
            if (returnValue != null)
            {
              // The callback only stores the build result; the check after the yield adds it to
              // the list.
              paylineValueInstance = returnValue;
            }
          }, MultiSlotsReelSetUtilityStrategy.GameObjectContainerList.GameObjects[i], new Vector3(), GameEngine2.GameObjectUtilities.LAYER.LAYER_16);

        if (paylineValueInstance != null)
        {
          // Forced onto layer 16 at its container's origin and hidden until a win selects it.
          paylineValueInstance.layer = 16;
          paylineValueInstance.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
          paylineValueInstance.SetActive(false);
          paylineValueObjects.Add(paylineValueInstance);
        }
      }

      // Without paylines metadata, parsedPaylines keeps whatever value it already had.
      if (GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null)
      {
        parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;
      }
    }

    protected void SetActivePlayfield(int index)
    {
      activePlayFieldIndex = MultiSlotsReelSetUtilityStrategy.ActivePlayfieldIndexFromPaylineIndex(index);
      // A negative reel set index keeps the previously selected value object.
      if (activePlayFieldIndex >= 0)
      {
        paylineValueInstance = paylineValueObjects[activePlayFieldIndex];
      }
    }

    public override IEnumerator CyclePaylineOutcome(long[] winParameters)
    {
      SetActivePlayfield((int)winParameters[0]);

      coPaylineTrace = StartCoroutine(TraceSinglePayline((int)winParameters[0], winParameters[1], (int)winParameters[2]));
      yield return coPaylineTrace;
    }

    public override IEnumerator TraceSinglePayline(int paylineIndex, long paylinePay, int paylineMask)
    {
      // Same per-set offset as for reels: reel set index times reels per set.
      int reelValueOffset = activePlayFieldIndex * totalReelsPerGame;
      List<int> symbolIndecies = parsedPaylines[MultiSlotsReelSetUtilityStrategy.GetSinglePaylineIndex(paylineIndex)];
      symbols.Clear();

      for (int reelValue = 0; reelValue < symbolIndecies.Count; ++reelValue)
      {
        int reelIndex = reelValue + reelValueOffset;
        // Bit reelValue set with the next bit clear marks the last reel of a run; with mask 7
        // (binary 111) only position 2 qualifies, so the value appears once, on the last matched
        // symbol.
        if (((paylineMask & (1 << reelValue)) >> reelValue) == 1 && ((paylineMask & (1 << (reelValue + 1))) >> (reelValue + 1)) == 0)
        {
          ASlotSymbolStrategy symbolObject = SlotReelStrategies[reelIndex].GetSlotSymbol(symbolIndecies[reelValue]);
          GameObject symbolGo = symbolObject.SlotSymbolObject;
          // World x and y come from the symbol; the local z is then set to zDepth.
          paylineValueInstance.transform.position = new Vector3(symbolGo.transform.position.x, symbolGo.transform.position.y, zDepth);
          paylineValueInstance.transform.localPosition = new Vector3(paylineValueInstance.transform.localPosition.x,
            paylineValueInstance.transform.localPosition.y, zDepth);
          tk2dTextMeshUtils.SetText(GameObjectUtils.GetChildGameObjectByName(paylineValueInstance, "ChipWinAmount").GetComponent<tk2dTextMesh>(), Util.formatNumber(paylinePay));

          // Starting from zero scale makes the value grow to full size over 0.1 s each time it
          // appears.
          paylineValueInstance.transform.localScale = Vector3.zero;
          paylineValueInstance.transform.scaleTo(0.1f, new Vector3(1, 1, 1), false);
          paylineValueInstance.SetActive(true);
        }
        yield return new WaitForSeconds((resolveSpeed / symbolIndecies.Count) * 1);
      }

      // The subtracted term is zero, so each half is WaitTime / 2: WaitTime 2 shows the value for
      // 1 s, then waits 1 s with it hidden.
      float cutWaitTime = (WaitTime - ((resolveSpeed * 1) - resolveSpeed)) / 2.0f;

      yield return new WaitForSeconds(cutWaitTime);
      paylineValueInstance.SetActive(false);
      yield return new WaitForSeconds(cutWaitTime);
    }
  }
}
