namespace Assets.Scripts.GUI
{
    using System.Collections.Generic;

    /// <summary>
    /// Garvetra slots game card.
    /// </summary>
    class GarvetraSlotsGameCard : SlotsGameCard
    {
        // Overrideable function which can be used
        // to provide an array of bundle names that
        // should be downloaded for this card
        protected override List<string> GetDownloadBundles()
        {
            // when we don't have any bundle names
            if (null == this.downloadBundleNames)
            {
                // let the base build the default list for us
                this.downloadBundleNames = base.GetDownloadBundles();
                // and then add the option for the Garvetra bundle
                this.downloadBundleNames.Add(SlotsConfig.BUNDLE_COMMON_GARVETRA);
            }

            // The list is built once and cached; later calls return the same instance, including
            // the added Garvetra bundle.
            return this.downloadBundleNames;
        }
    }
}
