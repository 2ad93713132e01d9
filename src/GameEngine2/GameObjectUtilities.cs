/*
 * Static helpers that instantiate prefabs from asset bundles, place them under a parent or a view
 * anchor, set render layers, and set or animate alpha, scale and position. Init must run first:
 * ParentObject is the fallback parent when none is passed, and the anchored path calls ViewAnchor
 * directly. The two Build methods share PrefabCache, keyed "bundle/assetPath". On a cache hit they
 * instantiate at once, run the callback and return null. On a miss they start a download through
 * the game manager's download handler, then cache the prefab and instantiate it inside the
 * download callback. Layer changes look up a Unity layer by an enum member's name and apply it to
 * the whole hierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace GameEngine2
{
    public class GameObjectUtilities
    {
        /// <summary>
        /// Each name is passed through ToString to LayerMask.NameToLayer, so a member must match a
        /// layer name exactly. noChange is a marker that means the existing layers are kept.
        /// </summary>
        public enum LAYER
        {
            Default,
            TopUI,
            Effects,
            noChange,
            // Further layers that the games' prefabs are put on (each name is a layer name).
            UI,
            Machine,
            LAYER_16,
            SYMBOL_OVERLAY,
            COMMON,
            NGUI,
            FUNCTIONAL,
            GAME_OBJECTS,
            CUSTOM_LAYER,
            HUD,
            MAIN,
            ACTIVE,
            INVISIBLE
        };

        /// We store this so that we don't need to use GameObject.Find all the time
        public static GameObject ParentObject;
        public static NinePointAnchor ViewAnchor;

        /// <summary>
        /// Shared and reused by SetObjectAlpha; only its alpha changes, so material tinting always
        /// uses white with the requested alpha.
        /// </summary>
        private static Color color = new Color(1, 1, 1, 1);
        /// <summary>
        /// Filled only by the download callbacks in the Build methods, and emptied by
        /// ClearPrefabCache.
        /// </summary>
        public static Dictionary<string, GameObject> PrefabCache = new Dictionary<string, GameObject>();

        /// <summary>
        /// tk2d sprites, tk2d text meshes and SpriteRenderers each get the alpha. Only when none of
        /// these is present does it fall back to the Renderer's "_Color", overwriting the RGB with
        /// white. Reading renderer.material gives that renderer its own material instance.
        /// </summary>
        protected static void SetObjectAlpha(GameObject gameObject, float alpha)
        {
            if (gameObject != null)
            {
                tk2dSprite tkSprite = gameObject.GetComponent<tk2dSprite>();
                tk2dTextMesh tkTextMesh = gameObject.GetComponent<tk2dTextMesh>();
                SpriteRenderer unitySprite = gameObject.GetComponent<SpriteRenderer>();

                if (tkSprite == null && tkTextMesh == null && unitySprite == null)
                {
                    Renderer renderer = gameObject.GetComponent<Renderer>();
                    if (renderer != null)
                    {
                        Material mat = renderer.material;
                        if (mat != null)
                        {
                            color.a = alpha;
                            mat.SetColor("_Color", color);
                        }
                    }
                }

                if (tkSprite != null)
                {
                    tk2dSpriteUtils.AlphaTo(tkSprite, alpha);
                }

                if (tkTextMesh != null)
                {
                    tk2dSpriteUtils.AlphaTo(tkTextMesh, alpha);
                }

                if (unitySprite != null)
                {
                    // Keeps the sprite's RGB and replaces only its alpha.
                    unitySprite.color = new Color(unitySprite.color.r, unitySprite.color.g, unitySprite.color.b, alpha);
                }
            }
        }

        /// <summary>
        /// Visits every descendant depth-first. The childCount test only avoids a recursive call
        /// that would have nothing to do.
        /// </summary>
        protected static void SetObjectChildrenAlpha(GameObject gameObject, float alpha)
        {
            foreach (Transform child in gameObject.transform)
            {
                GameObject childObject = child.gameObject;
                SetObjectAlpha(childObject, alpha);
                if (child.childCount > 0)
                {
                    SetObjectChildrenAlpha(childObject, alpha);
                }
            }
        }

        public static void Init(GameObject parentObject, NinePointAnchor viewAnchor)
        {
            ParentObject = parentObject;
            ViewAnchor = viewAnchor;
        }

        /// <summary>
        /// On a cache hit the callback has already run by the time this returns null. On a miss the
        /// returned coroutine is the download. The callback gets null when instantiation fails, but
        /// it is not called at all when the download yields no prefab.
        /// </summary>
        public static Coroutine BuildGameObject(string bundleName, string assetPath, System.Action<GameObject> callback, GameObject parent=null,
            Vector3 offset = default(Vector3), LAYER layerName = LAYER.noChange)
        {
            GameObject gameObject = null;

            string cacheKey = bundleName + "/" + assetPath;
            GameObject prefab = null;
            if (GameObjectUtilities.PrefabCache.ContainsKey(cacheKey))
            {
                prefab = GameObjectUtilities.PrefabCache[cacheKey];
            }

            // Resolved now and captured by the lambda, so changing ParentObject while the download
            // runs does not move the new object.
            GameObject parentObject = (parent == null) ? ParentObject : parent;

            if (prefab != null)
            {
                gameObject = InstantiateGameObjectFromPrefab(prefab, parentObject, offset, layerName);

                if (gameObject == null)
                {
                    Trace.TraceError("[GameObjectUtilities] BuildGameObject: Unable to instantiate prefab[" + assetPath + "] in bundle[" + bundleName + "]");
                }

                callback(gameObject);
                return null;
            }
            else
            {
                return GE2GameManager.GetInstance().DownloadHandler.downloadAsset<GameObject>(assetPath, bundleName, (prefab2) =>
                {
                    if (prefab2 == null)
                    {
                        Trace.TraceError("[GameObjectUtilities] BuildGameObject: Prefab assetPath[" + assetPath + "] in bundle[" + bundleName + "] does not exist!");
                        return;
                    }

                    // Two downloads of the same key can both reach this point; the check keeps Add
                    // from throwing on a duplicate key, and the first prefab stays cached.
                    if (!GameObjectUtilities.PrefabCache.ContainsKey(cacheKey))
                    {
                        GameObjectUtilities.PrefabCache.Add(cacheKey, prefab2);
                    }

                    gameObject = InstantiateGameObjectFromPrefab(prefab2, parentObject, offset, layerName);

                    if (gameObject == null)
                    {
                        Trace.TraceError("[GameObjectUtilities] BuildGameObject: Unable to instantiate prefab[" + assetPath + "] in bundle[" + bundleName + "]");
                    }

                    callback(gameObject);

                }, false);
            }
        }

        /// <summary>
        /// Same cache and download flow as BuildGameObject, but the object is attached to
        /// ViewAnchor at anchorLocation instead of to a parent object.
        /// </summary>
        public static Coroutine BuildAndAnchorGameObject(string bundleName, string assetPath, System.Action<GameObject> callback,
            NinePointAnchor.Location anchorLocation, Vector3 offset = default(Vector3), LAYER layerName = LAYER.noChange)
        {
            GameObject gameObject = null;

            string cacheKey = bundleName + "/" + assetPath;
            GameObject prefab = null;
            if (GameObjectUtilities.PrefabCache.ContainsKey(cacheKey))
            {
                prefab = GameObjectUtilities.PrefabCache[cacheKey];
            }

            if (prefab != null)
            {
                gameObject = InstantiateAndAnchorGameObjectFromPrefab(prefab, anchorLocation, offset, layerName);

                if (gameObject == null)
                {
                    Trace.TraceError("[GameObjectUtilities] BuildAndAnchorGameObject: Unable to instantiate prefab[" + assetPath + "] in bundle[" + bundleName + "]");
                }

                callback(gameObject);
                return null;
            }
            else
            {
                return GE2GameManager.GetInstance().DownloadHandler.downloadAsset<GameObject>(assetPath, bundleName, (prefab2) =>
                {
                    if (prefab2 == null)
                    {
                        Trace.TraceError("[GameObjectUtilities] BuildAndAnchorGameObject: Prefab assetPath[" + assetPath + "] in bundle[" + bundleName + "] does not exist!");
                        return;
                    }

                    if (!GameObjectUtilities.PrefabCache.ContainsKey(cacheKey))
                    {
                        GameObjectUtilities.PrefabCache.Add(cacheKey, prefab2);
                    }

                    gameObject = InstantiateAndAnchorGameObjectFromPrefab(prefab2, anchorLocation, offset, layerName);

                    if (gameObject == null)
                    {
                        Trace.TraceError("[GameObjectUtilities] BuildAndAnchorGameObject: Unable to instantiate prefab[" + assetPath + "] in bundle[" + bundleName + "]");
                    }

                    callback(gameObject);

                }, false);
            }
        }

        /// <summary>
        /// Order matters: instantiate, then reparent, then set localPosition, so the offset is
        /// relative to the parent. Without any parent, the offset is a world position.
        /// </summary>
        public static GameObject InstantiateGameObjectFromPrefab(GameObject prefab, GameObject parent = null,
            Vector3 offset = default(Vector3), LAYER layerName = LAYER.noChange)
        {
            GameObject assetContainer = null;

            GameObject parentObject = (parent == null) ? ParentObject : parent;

            /// Make sure that we got a prefab
            if (prefab == null)
            {
                Trace.TraceError("[GameObjectUtilities] InstantiateGameObjectFromPrefab: Prefab does not exist!");
                return null;
            }

            /// Instantiate the instance of our prefab
            assetContainer = UnityEngine.Object.Instantiate(prefab) as GameObject;
            if (assetContainer == null)
            {
                Trace.TraceError("[GameObjectUtilities] InstantiateGameObjectFromPrefab: Unable to instantiate prefab[" + prefab.name + "]");
                return null;
            }

            if (parentObject != null)
            {
                // Reparenting this way keeps the world position; the localPosition assignment
                // right after overrides it with the offset.
                assetContainer.transform.parent = parentObject.transform;
            }

            assetContainer.transform.localPosition = offset;

            if (layerName != LAYER.noChange)
            {
                SetLayerRecursively(assetContainer, LayerMask.NameToLayer(layerName.ToString()));
            }

            return assetContainer;
        }

        /// <summary>
        /// Unlike the other helpers, the layer default here is LAYER.Default, so the hierarchy
        /// moves to the "Default" layer unless the caller passes noChange.
        /// </summary>
        public static GameObject InstantiateAndAnchorGameObjectFromPrefab(GameObject prefab,
            NinePointAnchor.Location anchorLocation, Vector3 offset = default(Vector3), LAYER layerName = LAYER.Default)
        {
            GameObject assetContainer = null;

            /// Make sure that we got a prefab
            if (prefab == null)
            {
                Trace.TraceError("[GameObjectUtilities] InstantiateAndAnchorGameObjectFromPrefab: Prefab does not exist!");
                return null;
            }

            /// Instantiate the instance of our prefab
            assetContainer = UnityEngine.Object.Instantiate(prefab) as GameObject;
            if (assetContainer == null)
            {
                Trace.TraceError("[GameObjectUtilities] InstantiateAndAnchorGameObjectFromPrefab: Unable to instantiate prefab[" + prefab.name + "]");
                return null;
            }

            /// Anchor the object to the correct location 
            ViewAnchor.SetParent(assetContainer, anchorLocation);

            assetContainer.transform.localPosition = offset;

            if (layerName != LAYER.noChange)
            {
                SetLayerRecursively(assetContainer, LayerMask.NameToLayer(layerName.ToString()));
            }
            return assetContainer;
        }


        /// <summary>
        /// Drops only the cached prefab references; objects already instantiated from them stay as
        /// they are.
        /// </summary>
        public static void ClearPrefabCache()
        {
            if (GameObjectUtilities.PrefabCache != null)
            {
                GameObjectUtilities.PrefabCache.Clear();
            }
        }

        /// <summary>
        /// With setChildrenAlpha false, only the object itself changes; each descendant keeps its
        /// alpha.
        /// </summary>
        public static void SetAlpha(GameObject gameObject, float alpha, bool setChildrenAlpha = true)
        {
            if (gameObject != null)
            {
                SetObjectAlpha(gameObject, alpha);

                if (gameObject.transform.childCount > 0 && setChildrenAlpha)
                {
                    SetObjectChildrenAlpha(gameObject, alpha);
                }
            }
        }

        /// <summary>
        /// Alpha follows the elapsed Time.time linearly. For example, duration 2 from 1 to 0 gives
        /// alpha 0.75 at 0.5 seconds. A zero or negative duration skips the loop. The final
        /// SetAlpha always lands exactly on endingAlpha, even if the last frame stopped short of
        /// it.
        /// </summary>
        public static IEnumerator Fade(GameObject gameObject, float duration, float startingAlpha, float endingAlpha, bool fadeChildren = true)
        {
            if (gameObject == null)
            {
                yield break;
            }

            float startTime = Time.time;
            float currentTime = startTime;
            float targetTime = startTime + duration;
            float currentAlpha = startingAlpha;
            float percent;

            while (currentTime < targetTime)
            {
                percent = (currentTime - startTime) / duration;
                currentAlpha = Mathf.Lerp(startingAlpha, endingAlpha, percent);
                SetAlpha(gameObject, currentAlpha, fadeChildren);
                yield return null;
                currentTime = Time.time;
            }

            SetAlpha(gameObject, endingAlpha, fadeChildren);
        }
        
        /// <summary>
        /// The tween runs on its own once played. The wait only lets a caller that yields on this
        /// coroutine resume after roughly the tween's duration.
        /// </summary>
        public static IEnumerator TweenLocalScale(GameObject gameObject, float duration, Vector3 startingScale, Vector3 endingScale, GoEaseType easeType)
        {
            if (gameObject == null)
            {
                yield break;
            }

            gameObject.transform.localScale = startingScale;
            GoTween tween = gameObject.transform.scaleTo(duration, endingScale);
            tween.easeType = easeType;
            tween.play();

            yield return new WaitForSeconds(duration);
        }

        /// <summary>
        /// Snaps to startingPosition first, so the tween always starts from a known point whatever
        /// the current position is; the wait works as in TweenLocalScale.
        /// </summary>
        public static IEnumerator TweenLocalPosition(GameObject gameObject, float duration, Vector3 startingPosition, Vector3 endingPosition, GoEaseType easeType)
        {
            if (gameObject == null)
            {
                yield break;
            }

            gameObject.transform.localPosition = startingPosition;
            GoTween tween = gameObject.transform.localPositionTo(duration, endingPosition);
            tween.easeType = easeType;
            tween.play();

            yield return new WaitForSeconds(duration);
        }

        /// <summary>
        /// Sets the layer on the object and recursively on every descendant; a null object is
        /// ignored.
        /// </summary>
        public static void SetLayerRecursively(GameObject obj, int newLayer)
        {
            if (null == obj)
            {
                return;
            }

            obj.layer = newLayer;

            foreach (Transform child in obj.transform)
            {
                if (null == child)
                {
                    continue;
                }
                SetLayerRecursively(child.gameObject, newLayer);
            }
        }
    }
}
