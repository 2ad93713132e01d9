/*
 * Tracks which reel controller owns the sub-symbol at each visible reel position and shows the
 * matching sub-symbol object there. Setup registers the active controllers and builds one row of
 * empty slots per reel. Each symbol gets one sub-symbol object per controller, at that
 * controller's own index. After each spin result the slots are cleared and every controller claims
 * spots in turn; the display calls then map a spot to its controller and to that controller's
 * sub-symbol.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameEngine2.Strategies;

public class SlotSubSymbolAllocator : MonoBehaviour
{
  protected List<IReelController> ReelControllers = new List<IReelController>();
  /// <summary>
  /// One list per reel and one slot per visible symbol position, each holding null or the
  /// controller that claimed that spot.
  /// </summary>
  protected List<List<IReelController>> SubSymbolUseMatrix = new List<List<IReelController>>();

  void Start()
  {
  }

  private void OnDestroy()
  {
  }

  private void setupUseMatrix()
  {
    foreach (List<IReelController> list in SubSymbolUseMatrix)
    {
      for(int i = 0; i < list.Count; i++)
	    {
	      list[i] = null;
     	}
    }
  }

  /// <summary>
  /// Position in ReelControllers, which is also the position of that controller's object in every
  /// sub-symbol list; -1 when the controller is not registered.
  /// </summary>
  private int getIndexForReelController(IReelController ctrl)
  {
    for (int i = 0; i < ReelControllers.Count; i++)
    {
      if (ctrl == ReelControllers[i])
      {
        return i;
      }
    }
    return -1;
  }

  private void RegisterReelController( IReelController ctrl )
  {
    if (ctrl != null)
    {
      ReelControllers.Add(ctrl);
    }
  }

  /// <summary>
  /// Controllers must be registered before the symbol loop, because CreateSubSymbols builds one
  /// object per registered controller. Each call appends to both lists instead of replacing them.
  /// </summary>
  public void SetupForGame(List<SlotReel> reels, List<IReelController> reelControllers)
  {
    //Add list of reel controllers
    foreach (IReelController ctrl in reelControllers)
    {
      if (ctrl.IsReelControllerActiveForGame())
      {
        RegisterReelController(ctrl);
      }
    }

    //Build spin list arrays
    foreach (SlotReel reel in reels)
    {
      foreach (SlotSymbolController symbol in reel.symbolControllers)
      {
        symbol.SetSubSymbolAllocator(this);
        symbol.SubSymbols = CreateSubSymbols(symbol.gameObject, symbol.SymbolWidth, symbol.SymbolHeight);
      }

      List<IReelController> symbolList = new List<IReelController>();
      for (int i = 0; i < reel.GetVisibleReelSymbolCount(); i++)
      {
        symbolList.Add(null);
      }
      SubSymbolUseMatrix.Add(symbolList);
    }
  }

  public void SetupForGE2Game(List<ASlotReelStrategy> slotreels, List<IReelController> reelControllers)
  {
    //Add list of reel controllers
    foreach (IReelController ctrl in reelControllers)
    {
      if (ctrl.IsReelControllerActiveForGame())
      {
        RegisterReelController(ctrl);
      }
    }

    //Build spin list arrays
    foreach (ASlotReelStrategy reel in slotreels)
    {
      List<IReelController> symbolList = new List<IReelController>();
      // Visible positions leave out the buffer symbols before and after the outcome: 7 strategies
      // with 1 before and 2 after give 4 slots.
      int symbolsCount = reel.SlotSymbolStrategies.Count - (reel.BeforeOutcomeSymbolsCount + reel.AfterOutcomeSymbolsCount);
      for (int i = 0; i < symbolsCount; i++)
      {
        symbolList.Add(null);
      }
      SubSymbolUseMatrix.Add(symbolList);
    }
  }

  /// <summary>
  /// Clears all claims, then passes the matrix through each controller in registration order; each
  /// controller receives the matrix the previous one returned, so later controllers see the earlier
  /// claims.
  /// </summary>
  public void SpinResultsReceived()
  {
    setupUseMatrix();
    foreach (IReelController ctrl in ReelControllers)
    {
      SubSymbolUseMatrix = ctrl.AssignControllerToReelSpots(SubSymbolUseMatrix);
    }
  }

  /// <summary>
  /// Pairs subSymbols[i] with ReelControllers[i], relying on the order CreateSubSymbols used.
  /// </summary>
  public void HideSubSymbols(List<GameObject> subSymbols)
  {
    for (int i = 0; i < subSymbols.Count; i++)
    {
      ReelControllers[i].HideSubSymbol(subSymbols[i]);
    }
  }

  public void ShowSubSymbolForLocation(List<GameObject> subSymbols, int reel, int indexOnReel, float yOffset)
  {
    // An out-of-range reel or position is ignored without any output.
    if (reel >= SubSymbolUseMatrix.Count || reel < 0 || indexOnReel < 0 || indexOnReel >= SubSymbolUseMatrix[reel].Count)
    {
      return;
    }
    IReelController ctrl = SubSymbolUseMatrix[reel][indexOnReel];
   
    if (ctrl != null && ctrl.ShouldShowSymbolAtIndex(reel, indexOnReel))
    {
      int index = getIndexForReelController(ctrl);
      if(index >= 0 && index < subSymbols.Count)
      {
        ctrl.ShowSubSymbolAtIndex(subSymbols[index], reel, indexOnReel, yOffset);
      }
    }
  }

  /// <summary>
  /// Only the first controller asking for a fake symbol is handled, even when its sub-symbol index
  /// is out of range; -1, -1 marks a spot that is not on the reels.
  /// </summary>
  public void ShowFakeSubSymbol(List<GameObject> subSymbols, float yOffset)
  {
    foreach (IReelController ctrl in ReelControllers)
    {
      if (ctrl.ShouldShowFakeSymbol())
      {
        int index = getIndexForReelController(ctrl);
        if(index >= 0 && index < subSymbols.Count)
        {
          ctrl.ShowSubSymbolAtIndex(subSymbols[index], -1, -1, yOffset);
        }
        break;
      }
    }
  }

  public List<GameObject> CreateSubSymbols(GameObject parent, float width, float height)
  {
    List<GameObject> ret = new List<GameObject>();
    foreach (IReelController ctrl in ReelControllers)
    {
      GameObject go = ctrl.CreateSubSymbol(parent, width, height);
      // Created inactive; showing them is left to each controller's ShowSubSymbolAtIndex.
      go.SetActive(false);
      ret.Add(go);
    }
    return ret;
  }
}
