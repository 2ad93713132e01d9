/*
 * Editor bridge with no overrides, so base-class placeholders apply.
 */
using UnityEngine;

namespace DorveRo.NativeBridge
{
    public class EditorNativeBridge : NativeBridgeManager
    {
    }
}
