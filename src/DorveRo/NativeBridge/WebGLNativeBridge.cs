/*
 * WebGL bridge with no overrides, so base-class placeholders apply.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorveRo.NativeBridge
{
    public class WebGLNativeBridge : NativeBridgeManager
    {
        
    }
}
