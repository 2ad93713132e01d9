/*
 * Resolves the single bridge component on the scene object at Managers/NativeBridge. Any plain
 * NativeBridgeManager found there is replaced with the subclass for the running platform, which is
 * cached in a static field. Without that object, Instance returns null and searches again on the
 * next call.
 */
using System.Diagnostics;
using UnityEngine;

namespace DorveRo.NativeBridge
{
    /// <summary>
    /// Singleton specific to this manager
    /// </summary>
    public class Singleton : MonoBehaviour
    {
        private static NativeBridgeManager instance = null;
        /// <summary>
        /// When nothing is cached, returns whatever NativeBridgeManager component the scene object
        /// holds, without caching it or choosing a platform subclass.
        /// </summary>
        public static NativeBridgeManager GetInstance(ref NativeBridgeManager reference)
        {
            if (null == instance)
            {
                var GO = GameObject.Find("Managers/NativeBridge");
                if (null != GO)
                {
                    return GO.GetComponent<NativeBridgeManager>();
                }
            }
            return instance;
        }

        public static NativeBridgeManager Instance
        {
            get
            {
                if (null == instance)
                {
                    var GO = GameObject.Find("Managers/NativeBridge");
                    if (null != GO)
                    {
                        // The component found in the scene is destroyed before the platform
                        // subclass is added; Unity's Destroy is deferred to the end of the frame,
                        // and the field is reassigned below either way.
                        instance = GO.GetComponent<NativeBridgeManager>();
                        if (null != instance)
                        {
                            // Destroy it so we can add a derived class.
                            Destroy(instance);
                        }

                        // Editor, iPhone, Android, WebGL, the web players and Windows standalone
                        // each get their own subclass; any other platform gets the base class with
                        // its placeholder hooks.
                        switch (Application.platform)
                        {
                            case RuntimePlatform.WindowsEditor:
                            case RuntimePlatform.OSXEditor:
                                instance = GO.AddComponent<EditorNativeBridge>();
                                break;
                            case RuntimePlatform.IPhonePlayer:
                                instance = GO.AddComponent<IOSNativeBridge>();
                                break;
                            case RuntimePlatform.Android:
                                instance = GO.AddComponent<AndroidNativeBridge>();
                                break;
                            case RuntimePlatform.WebGLPlayer:
                                instance = GO.AddComponent<WebGLNativeBridge>();
                                break;
                            case RuntimePlatform.WindowsWebPlayer:
                            case RuntimePlatform.OSXWebPlayer:
                                instance = GO.AddComponent<WebPlayerNativeBridge>();
                                break;
                            case RuntimePlatform.WindowsPlayer:
                                instance = GO.AddComponent<WindowsPlayerNativeBridge>();
                                break;
                            default:
                                instance = GO.AddComponent<NativeBridgeManager>();
                                break;
                        }
                        Trace.TraceInformation(string.Format("Native Bridge {0}", instance.GetType().Name));
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns the existing component of type T, adding one only when the object lacks it.
        /// </summary>
        private static T AddCompIfMissing<T>(GameObject go) where T : MonoBehaviour
        {
            T c = go.GetComponent<T>();
            if (null == c)
            {
                c = go.AddComponent<T>();
            }
            return c;
        }
    }
}
