/*
 * Win32 bridge with no overrides; every query returns the base-class placeholder.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorveRo.NativeBridge
{
    public class Win32NativeBridge : NativeBridgeManager
    {
    }
}
