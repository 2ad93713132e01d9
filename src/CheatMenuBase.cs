using UnityEngine;

/// <summary>
/// Base class for the cheat menu.
/// </summary>
public abstract class CheatMenuBase : MonoBehaviour
{
}
