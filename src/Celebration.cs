using UnityEngine;

/// <summary>
/// A celebration shown over a sub view; SubViewController keeps the one it is currently showing.
/// </summary>
public class Celebration : MonoBehaviour
{
}
