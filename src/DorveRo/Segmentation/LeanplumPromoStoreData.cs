using System;

namespace DorveRo.Segmentation
{
    /// <summary>
    /// Data of the promo store action; the store update handler reads no field of it yet.
    /// </summary>
    [Serializable]
    public class LeanplumPromoStoreData
    {
    }
}
