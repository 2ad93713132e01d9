/*
 * iOS bridge with no overrides, so base-class placeholders apply.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorveRo.NativeBridge
{
    public class IOSNativeBridge : NativeBridgeManager
    {
        
    }
}
