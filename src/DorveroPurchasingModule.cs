/*
 * Supplies a lazily created shared Unity IAP purchasing module whose Configure registers, under
 * the store name "Facebook", whatever GetFacebookStore returns.
 */
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class DorveroPurchasingModule : AbstractPurchasingModule
{
    private static DorveroPurchasingModule instance;

    public DorveroPurchasingModule() { }

    public static DorveroPurchasingModule Instance()
    {
        // Not locked; the first caller creates the instance.
        if (instance == null) {
            instance = new DorveroPurchasingModule();
        }

        return instance;
    }

    public override void Configure()
    {
        RegisterStore("Facebook", GetFacebookStore());
    }

    public IStore GetFacebookStore() {
        return null;
    }
}
