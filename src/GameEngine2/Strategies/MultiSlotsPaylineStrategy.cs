/*
 * Draws slot paylines when the reels are split into several reel sets shown together, keeping a
 * full set of line meshes for each reel set. Init reads the set count and reels per set from the
 * reel set utility and builds the pattern object. BuildAllPaylines then builds every payline
 * definition once per reel set. At display time, the utility maps a win's global payline index to
 * a reel set and to a local index within it. SetActiveProcessedPayline stores that reel set and
 * points parsedPaylines at its list, so it must run before the line is looked up or traced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameEngine2;

namespace GameEngine2.Strategies
{
  /// <summary>
  /// Draws paylines for several reel sets, building a full copy of every payline for each reel set.
  /// </summary>
  public class MultiSlotsPaylineStrategy : PaylineStrategy
  {
    /// <summary>
    /// Supplies the set totals, the per-set container objects and the index mapping; Init stops
    /// before building anything when it is null.
    /// </summary>
    public AMultiSlotsReelSetUtilityStrategy MultiSlotsReelSetUtilityStrategy { get; set; }

    /// \brief Scales the line width of payline meshes by a floating point coefficient value.
    protected float paylineScaleFactor = 0.5f;
    /// <summary>
    /// The factor is multiplied into SymbolDimensions only once, in Init, so setting it later does
    /// not change lines that are already built.
    /// </summary>
    public float PaylineScaleFactor
    {
      get { return paylineScaleFactor; }
      set { paylineScaleFactor = value; }
    }
    
    /// <summary>
    /// Set by SetActiveProcessedPayline, even to a negative value; TraceSinglePayline parents the
    /// mask to this set's container.
    /// </summary>
    protected int activePlayFieldIndex;
    /// <summary>
    /// Multiplied by the reel set index to find the set's first reel in the flat SlotReelStrategies
    /// list, so the reels must be ordered set by set.
    /// </summary>
    protected int totalReelsPerGame;
    protected int totalGamesDisplayed;

    /// \brief playing fields 
    protected List<int> leftPlayfieldsForPaylineOffset = new List<int>();
    /// <summary>
    /// Reel set indexes whose left end point gets PaylineLeftEdgeOffset added, after the
    /// half-symbol shift.
    /// </summary>
    public List<int> LeftPlayfieldsForPaylineOffset
    {
      get { return leftPlayfieldsForPaylineOffset; }
      set { leftPlayfieldsForPaylineOffset = value; }
    }

    protected Vector3 paylineLeftEdgeOffset = Vector3.zero;
    public Vector3 PaylineLeftEdgeOffset
    {
      get { return paylineLeftEdgeOffset; }
      set { paylineLeftEdgeOffset = value; }
    }

    protected List<int> rightPlayfieldsForPaylineOffset = new List<int>();
    public List<int> RightPlayfieldsForPaylineOffset
    {
      get { return rightPlayfieldsForPaylineOffset; }
      set { rightPlayfieldsForPaylineOffset = value; }
    }

    protected Vector3 paylineRightEdgeOffset = Vector3.zero;
    public Vector3 PaylineRightEdgeOffset
    {
      get { return paylineRightEdgeOffset; }
      set { paylineRightEdgeOffset = value; }
    }

    /// <summary>
    /// Maps a reel set index to that set's lines, in paylineList order, so a line's position in its
    /// list is its local payline index. It stays null until BuildAllPaylines runs.
    /// </summary>
    protected Dictionary<int, List<SinglePayline>> playFieldToProcessedPaylines;

    public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
    {
      this.SlotReelStrategies = slotReelStrategies;
      this.ResolveSpeed = resolveSpeed;
      this.WaitTime = waitTime;

      if (MultiSlotsReelSetUtilityStrategy == null)
      {
        yield break;
      }
      // The utility must be initialised with the flat reel count before its set totals are read.
      yield return StartCoroutine(MultiSlotsReelSetUtilityStrategy.Init(SlotReelStrategies.Count));
      totalGamesDisplayed = MultiSlotsReelSetUtilityStrategy.TotalReelSets();
      totalReelsPerGame = MultiSlotsReelSetUtilityStrategy.TotalReelsPerReelSet();

      // Scales the symbol size once, so it also sets how far the left and right ends of each line
      // reach.
      SymbolDimensions *= PaylineScaleFactor;
      paylineList = GameEngine2.GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;

      // paylinePattern keeps the last pattern built; it is only used as the material source.
      for (int i = 0; i < totalGamesDisplayed; ++i)
      {
        // Each reel set container gets one pattern object. A null result keeps the previous
        // pattern, and if none exists at the end, no paylines are built.
        yield return GameEngine2.GameObjectUtilities.BuildGameObject(PaylinePatternBundle, PaylinePatternAsset,
          (GameObject returnValue) =>
          {
            if (returnValue != null)
            {
              paylinePattern = returnValue;
            }
          }, MultiSlotsReelSetUtilityStrategy.GameObjectContainerList.GameObjects[i], new Vector3(), GameObjectUtilities.LAYER.LAYER_16);
      }

      // Keeps the largest symbol count on any reel; BuildSinglePayline uses it to decide how many
      // lines share a row.
      foreach (ASlotReelStrategy strategy in slotReelStrategies)
      {
        if (strategy.ReelBySymbolIndex.Length > maximumNumSymbols)
        {
          maximumNumSymbols = strategy.ReelBySymbolIndex.Length;
        }
      }

      if (paylinePattern != null)
      {
        BuildAllPaylines();
      }
    }

    protected override void BuildAllPaylines()
    {
      if (paylineList != null)
      {
        // A new dictionary is made on every call, so rebuilding replaces the earlier lists instead
        // of adding duplicate keys. Afterwards parsedPaylines refers to the last reel set's list.
        playFieldToProcessedPaylines = new Dictionary<int, List<SinglePayline>>();

        // For each playfield, we must build a payline
        for (int playField = 0; playField < totalGamesDisplayed; ++playField)
        {
          parsedPaylines = new List<SinglePayline>();
          foreach (List<int> singlePayline in paylineList)
          {
            SinglePayline payline = new SinglePayline();
            // The id is the list position before the add, so ids run 0, 1, 2 and so on within each
            // reel set.
            BuildSinglePayline(ref payline, singlePayline, parsedPaylines.Count, playField);
            parsedPaylines.Add(payline);
          }
          playFieldToProcessedPaylines.Add(playField, parsedPaylines);
        }
      }
    }

    /// <summary>
    /// Builds the line mesh for one payline in one reel set, running from the left edge of the
    /// first symbol, through each symbol centre, to the right edge of the last symbol.
    /// </summary>
    protected void BuildSinglePayline(ref SinglePayline payline, List<int> singlePayline, int paylineId, int playField)
    {
      // A reel set index greater than the container count returns at once, leaving the payline
      // with no container or points.
      if (MultiSlotsReelSetUtilityStrategy.GameObjectContainerList.GameObjects.Count < playField)
      {
        return;
      }
      payline.containerObject = new GameObject("PayLineRenderer+Game-" + playField.ToString() + "-Line-" + paylineId.ToString());
      payline.containerObject.transform.parent = MultiSlotsReelSetUtilityStrategy.GameObjectContainerList.GameObjects[playField].transform;
      payline.containerObject.transform.localPosition = new Vector3(payline.containerObject.transform.localPosition.x,
        payline.containerObject.transform.localPosition.y, PaylineZDepth);

      Material pattern = null;
      if (paylinePattern != null)
      {
        pattern = paylinePattern.GetComponent<Renderer>().material;
      }

      payline.renderedLine = payline.containerObject.AddComponent<SlotsMeshLineRenderer>();
      payline.renderedLine.gameObject.layer = 15;
      payline.renderedLine.facingCamera = CameraManager.GetInstance().GetSubViewCamera();
      payline.renderedLine.SetMaterial(pattern);
      payline.renderedLine.SetLineWidth(10.0f);

      int numPaylines = paylineList.Count;
      // Modified this equation to eliminate the "2" height paylines.
      int paylinesPerRow = Mathf.Max(1, numPaylines / maximumNumSymbols);
      // Lines in one row are staggered across a band PaylineSpreadFactor × 100 wide, starting at
      // −50 × factor. With 6 per row and a factor of 1, id 0 gets −50, id 5 gets 5 × 16.67 − 50 =
      // 33.3, and id 6 wraps back to −50.
      float yOffsetPerPayline = (paylineId % paylinesPerRow) *
        (PaylineSpreadFactor * 100.0f / paylinesPerRow) - (PaylineSpreadFactor * 50.0f);

      payline.payLineControlPoints = new List<Vector3>();
      if (paylineList != null && paylineList.Count >= paylineId)
      {
        Vector3 tmp = Vector3.zero;
        int reelIndex = 0;
        int lineIndex = 0;
        // The reel index starts at the first reel of this reel set in the flat reel list.
        reelIndex += playField * totalReelsPerGame;
        // For the left edge
        ASlotSymbolStrategy SlotSymbol = SlotReelStrategies[reelIndex].GetSlotSymbol(singlePayline[lineIndex]);
        GameObject go = SlotSymbol.SlotSymbolObject;
        tmp = new Vector3(go.transform.position.x - (SymbolDimensions.x / 2.0f), yOffsetPerPayline + go.transform.position.y);
        if (LeftPlayfieldsForPaylineOffset.Contains(playField))
        {
          tmp += PaylineLeftEdgeOffset;
        }
        payline.payLineControlPoints.Add(tmp);

        // Each entry adds a point at the centre of its symbol on the next reel, so a five-reel
        // line gets seven points once both ends are added.
        foreach (int symbolIndex in singlePayline)
        {
          if (totalReelsPerGame >= lineIndex)
          {
            SlotSymbol = SlotReelStrategies[reelIndex].GetSlotSymbol(symbolIndex);
            go = SlotSymbol.SlotSymbolObject;
            payline.payLineControlPoints.Add(new Vector3(go.transform.position.x, yOffsetPerPayline + go.transform.position.y));
          }
          reelIndex++;
          lineIndex++;
        }

        // For the right edge
        SlotSymbol = SlotReelStrategies[reelIndex - 1].GetSlotSymbol(singlePayline[lineIndex - 1]);
        go = SlotSymbol.SlotSymbolObject;
        tmp = new Vector3(go.transform.position.x + (SymbolDimensions.x / 2.0f), yOffsetPerPayline + go.transform.position.y);
        if (RightPlayfieldsForPaylineOffset.Contains(playField))
        {
          tmp += PaylineRightEdgeOffset;
        }
        payline.payLineControlPoints.Add(tmp);
      }

      // The mask slides from x 0 to 2500 in the container's local space to reveal the line.
      paylineMaskStart = new Vector3(0.0f, 0.0f, PaylineMaskZDepth);
      // These shared fields are rewritten with the same values for every line that is built.
      paylineMaskEnd = new Vector3(2500.0f, 0.0f, PaylineMaskZDepth);

      payline.renderedLine.DrawLine(payline.payLineControlPoints, false);
      // Lines are built hidden and are only shown during display.
      payline.containerObject.SetActive(false);
    }

    protected override IEnumerator TraceSinglePayline(SinglePayline payline)
    {
      payline.containerObject.SetActive(true);
      if (paylineMask == null)
      {
        // The mask is built on first use and then shared by all reel sets by moving it to a new
        // parent.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "Prefabs/Effects/PaylineMask", (prefab) =>
        {
          paylineMask = GameObject.Instantiate(prefab) as GameObject;
        }, false, false, false, true);
      }
      // Relies on activePlayFieldIndex having been set already; CyclePaylineOutcome sets it before
      // it starts this trace.
      paylineMask.transform.parent = MultiSlotsReelSetUtilityStrategy.GameObjectContainerList.GameObjects[activePlayFieldIndex].transform;
      paylineMask.SetActive(true);
      payline.containerObject.transform.localPosition = new Vector3(payline.containerObject.transform.localPosition.x,
        payline.containerObject.transform.localPosition.y, PaylineZDepth);
      paylineMask.transform.localPosition = paylineMaskStart;
      // GoKit tween; the wait below covers the tween and then the hold time.
      paylineMask.transform.localPositionTo(ResolveSpeed, paylineMaskEnd, false);
      yield return new WaitForSeconds(ResolveSpeed + WaitTime);
      // Only the line is hidden here. The mask stays active until EndCycleOutcomes hides it.
      payline.containerObject.SetActive(false);
    }

    protected void SetActiveProcessedPayline(int index)
    {
      activePlayFieldIndex = MultiSlotsReelSetUtilityStrategy.ActivePlayfieldIndexFromPaylineIndex(index);
      // A negative result leaves parsedPaylines on the reel set chosen before.
      if(activePlayFieldIndex >= 0)
      {
        parsedPaylines = playFieldToProcessedPaylines[activePlayFieldIndex];
      }
    }

    public override IEnumerator ShowOutcomes()
    {
      GameEngine2.ModelStrategies.PaylineModelStrategy paylineModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GameEngine2.ModelStrategies.PaylineModelStrategy>(string.Empty, string.Empty, true);
      if (paylineModel != null && paylineModel.PLW != null)
      {
        long[] PayLineWins = paylineModel.PLW;
        // The win array holds three values per win: payline index, pay and reel mask.
        for (long i = 0; i < PayLineWins.Length; i += 3)
        {
          // Each win selects its reel set and shows its line at once, with no mask, so lines in
          // several reel sets can be visible together.
          SetActiveProcessedPayline((int)PayLineWins[i]);
          parsedPaylines[MultiSlotsReelSetUtilityStrategy.GetSinglePaylineIndex((int)PayLineWins[i])].containerObject.SetActive(true);
        }
      }
      yield return null;
    }

    public override IEnumerator HideOutcomes()
    {
      // Hides every line in every reel set but leaves the mask as it is.
      foreach (KeyValuePair<int, List<SinglePayline>> payline in playFieldToProcessedPaylines)
      {
        for (int line = 0; line < payline.Value.Count; ++line)
        {
          payline.Value[line].containerObject.SetActive(false);
        }
      }
      yield return null;
    }

    public override IEnumerator EndCycleOutcomes()
    {
      foreach (KeyValuePair<int, List<SinglePayline>> payline in playFieldToProcessedPaylines)
      {
        for (int line = 0; line < payline.Value.Count; ++line)
        {
          payline.Value[line].containerObject.SetActive(false);
        }
      }

      // Unlike HideOutcomes, this also hides the shared mask, which TraceSinglePayline leaves
      // active.
      if (paylineMask != null)
      {
        paylineMask.SetActive(false);
      }

      yield return null;
    }

    public override IEnumerator CyclePaylineOutcome(long[] winParameters)
    {
      // The first win parameter is the global payline index. It selects the reel set before the
      // local index is looked up in it.
      SetActiveProcessedPayline((int)winParameters[0]);
      yield return StartCoroutine(TraceSinglePayline(parsedPaylines[MultiSlotsReelSetUtilityStrategy.GetSinglePaylineIndex((int)winParameters[0])]));
    }

    public override IEnumerator ShowBonusHighlight()
    {
      yield return null;
    }

    public override IEnumerator HideBonusHighlight()
    {
      yield return null;
    }

    public override IEnumerator CleanUp()
    {
      // Destroys every line object, but the dictionary and its lists are not cleared.
      foreach (KeyValuePair<int, List<SinglePayline>> payline in playFieldToProcessedPaylines)
      {
        for (int line = 0; line < payline.Value.Count; ++line)
        {
          GameObject.Destroy(payline.Value[line].containerObject);
        }
      }
      yield return null;
    }
  }
}
