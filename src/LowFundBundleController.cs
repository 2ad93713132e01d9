/*
 * Loads the low-funds bundle models from the data model into a host GameObject created by Create.
 */
using DorveRo.LiteConfig;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class LowFundBundleController : MonoBehaviour
{
    private List<LowFundsBundle> lowFundBundleModels;

    public List<LowFundsBundle> LowFundBundleModels
    {
        get
        {
            // Lazily creates an empty list, so the getter never returns null.
            if (lowFundBundleModels == null)
            {
                lowFundBundleModels = new List<LowFundsBundle>();
            }

            return lowFundBundleModels;
        }
        private set
        {
            lowFundBundleModels = value;
        }
    }


    public static LowFundBundleController Create(GarvetraDataModel dataModel)
    {
        var go = new GameObject("LowFundBundleController");
        var instance = go.AddComponent<LowFundBundleController>();
        instance.Init(dataModel);
        return instance;
    }


    public void Init(GarvetraDataModel dataModel)
    {
        // Unlike EventPromoController, this needs a non-null dataModel.
        this.lowFundBundleModels = dataModel.LowFundsBundles().ToList();
    }

    public void Build()
    {

    }
}
