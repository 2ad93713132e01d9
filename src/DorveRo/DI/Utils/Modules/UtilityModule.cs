/*
 * Ninject module that, when the kernel loads it, binds the dialog and analytics managers given to
 * its constructor and a PlayerPrefsAdapter it creates as constants, so every request for those
 * interfaces returns the same instances.
 */
using Ninject.Modules;
using DorveRo.Analytics;
using DorveRo.DI.Utils;

namespace DorveRo.DI.Utils.Modules
{
public class UtilityModule : NinjectModule
{
    readonly IDialogManager _dialogs;
    readonly IUniversalAnalyticsManager _analytics;
    readonly IPlayerPrefsAdapter _prefs;

    public UtilityModule(IDialogManager dialogs, IUniversalAnalyticsManager analyticsManager)
    {
        _dialogs = dialogs;
        _analytics = analyticsManager;
        _prefs = new PlayerPrefsAdapter();
    }

    public override void Load()
    {
        BindUtils();
    }

    private void BindUtils()
    {
        Bind<IDialogManager>().ToConstant(_dialogs).InSingletonScope();
        Bind<IUniversalAnalyticsManager>().ToConstant(_analytics).InSingletonScope();
        Bind<IPlayerPrefsAdapter>().ToConstant(_prefs).InSingletonScope();
    }
}
}
