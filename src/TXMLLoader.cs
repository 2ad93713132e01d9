using UnityEngine;

/// <summary>
/// Component that MetaControllers requires beside it on its object (RequireComponent); nothing
/// calls into it.
/// </summary>
public class TXMLLoader : MonoBehaviour
{
}
