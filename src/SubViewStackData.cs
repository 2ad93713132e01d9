/*
 * Describes one subview stack entry: the asset bundle and prefab path that build the view, whether
 * it needs init data, and its back and forward transition types, each with a flag saying whether
 * to override. The subclasses fix the type and the transitions: menus set MENU as the back
 * transition without override, while game and mega lucky machine entries use GAME in both
 * directions with override and also keep a game name. Matches compares only bundle and prefab
 * path, so entries of different types built from the same asset count as equal.
 */
using System;

public abstract class SubViewStackData
{
	public enum Type {
		MENU,
		GAME,
        MEGALUCKYMACHINE
    }

    private Type type;
    private string bundleName;
    private string prefabPath;
    private bool isInitDataRequired;
    private ViewTransition.Type backViewTransitionType;
    private bool shouldOverrideBackViewTransition;
    private ViewTransition.Type forwardViewTransitionType;
    private bool shouldOverrideForwardViewTransition;

    /// <summary>
    /// Defaults are no init data, NONE transitions and no overrides.
    /// </summary>
    public SubViewStackData(Type type, string bundleName, string prefabPath,
        bool isInitDataRequired = false,
        ViewTransition.Type backViewTransitionType = ViewTransition.Type.NONE,
        bool shouldOverrideBackViewTransition = false,
        ViewTransition.Type forwardViewTransitionType = ViewTransition.Type.NONE,
        bool shouldOverrideForwardViewTransition = false)
    {
        this.type = type;
        this.bundleName = bundleName;
        this.prefabPath = prefabPath;
        this.isInitDataRequired = isInitDataRequired;
        this.backViewTransitionType = backViewTransitionType;
        this.shouldOverrideBackViewTransition = shouldOverrideBackViewTransition;
        this.forwardViewTransitionType = forwardViewTransitionType;
        this.shouldOverrideForwardViewTransition = shouldOverrideForwardViewTransition;
    }

    /// <summary>
    /// Both strings must be equal by value; the type and the transition settings are not compared.
    /// </summary>
    public bool Matches(string bundleName, string prefabPath)
    {
        return this.bundleName == bundleName && this.prefabPath == prefabPath;
    }

    public Type GetDataType() { return type; }

    public string GetBundleName() { return bundleName; }
    public string GetPrefabPath() { return prefabPath; }
    public bool IsInitDataRequired() { return isInitDataRequired; }

    public ViewTransition.Type GetBackViewTransitionType() { return backViewTransitionType; }
    public bool ShouldOverrideBackViewTransition() { return shouldOverrideBackViewTransition; }

    public ViewTransition.Type GetForwardViewTransitionType() { return forwardViewTransitionType; }
    public bool ShouldOverrideForwardViewTransition() { return shouldOverrideForwardViewTransition; }

    /// <summary>
    /// One labelled line per field, with no newline after the last.
    /// </summary>
    public override string ToString()
    {
        String info = "SubViewStackData: \n";
        info += "   type[" + GetDataType() + "]\n";
        info += "   bundleName[" + GetBundleName() + "]\n";
        info += "   prefabPath[" + GetPrefabPath() + "]\n";
        info += "   initDataRequired[" + IsInitDataRequired() + "]\n";
        info += "   backViewTransitionType[" + GetBackViewTransitionType() + "]\n";
        info += "   shouldOverrideBackViewTransition[" + ShouldOverrideBackViewTransition() + "]\n";
        info += "   forwardViewTransitionType[" + GetForwardViewTransitionType() + "]\n";
        info += "   shouldOverrideForwardViewTransition[" + ShouldOverrideForwardViewTransition() + "]";
        return info;
    }
}

public class MenuViewStackData : SubViewStackData
{
    /// <summary>
    /// Menus get the MENU back transition without override; the forward settings keep their NONE
    /// and false defaults.
    /// </summary>
    public MenuViewStackData(string bundleName, string prefabPath)
        : base(Type.MENU, bundleName, prefabPath, false, ViewTransition.Type.MENU, false)
    {
    }
}

public class GameViewStackData : SubViewStackData
{
	private string gameName;

    /// <summary>
    /// The game name is stored only here and plays no part in Matches.
    /// </summary>
    public GameViewStackData(string gameName, string bundleName, string prefabPath, bool initDataRequired)
        : base(Type.GAME, bundleName, prefabPath, initDataRequired, ViewTransition.Type.GAME, true, ViewTransition.Type.GAME, true)
    {
        this.gameName = gameName;
    }

    public string GetGameName() { return gameName; }
}




public class MegaLuckyMachineStackData : SubViewStackData
{
    private string MegaLuckyMachineName;

    /// <summary>
    /// Same transition settings as a game entry, with a different type and its own name field.
    /// </summary>
    public MegaLuckyMachineStackData ( string gameName, string bundleName, 
    string prefabPath, bool initDataRequired )
    : base ( Type.MEGALUCKYMACHINE, bundleName, prefabPath, initDataRequired, ViewTransition.Type.GAME, 
    true, ViewTransition.Type.GAME, true )
    {
            MegaLuckyMachineName = gameName;
    }

    public string GetMegaLuckyMachineName () { return MegaLuckyMachineName; }
}
