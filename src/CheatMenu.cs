using UnityEngine;

/// <summary>
/// A menu that provides methods for setting up cheats.
/// </summary>
public class CheatMenu : CheatMenuBase
{

}
