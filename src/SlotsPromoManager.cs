/*
 * Slots-specific promo manager singleton whose promo parsing waits on the base parser as a nested
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using DorveRo.LiteConfig;
using UnityEngine;

public class SlotsPromoManager : PromoManager
{
  private static SlotsPromoManager instance;

  public static SlotsPromoManager GetInstance()
  {
    return Manager.GetInstance (ref instance);
  }

  /// <summary>
  /// The wrapper exposes the base iterator so the override can yield on it.
  /// </summary>
  private IEnumerator Base_ParsePromoData (GarvetraDataModel dataModel) { return base.ParsePromoData(dataModel); }
	
  protected override IEnumerator ParsePromoData (GarvetraDataModel dataModel)
  {
    yield return StartCoroutine (Base_ParsePromoData(dataModel));
  }
}
