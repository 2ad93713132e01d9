/*
 * Start launches a coroutine that polls SlotsConfig every half second until global decorations are
 * enabled, giving up after about ten seconds. Once enabled, it loads a decoration config from the
 * "main" bundle, picks the entry for the current month, then loads that prefab and parents it
 * under this background. Update then shows or hides the spawned effect each frame, keeping it
 * visible only while both EffectsManager's bgFxEnabled and the config flag are true.
 */
using System.Collections;
using UnityEngine;

public class SlotsBackgroundV2 : BackgroundV2
{
    protected GameObject fxObj;

    void Start()
    {
        StartCoroutine(coLoadEffect());
    }

    IEnumerator coLoadEffect()
    {
        int timeout = 0;
        // 서버로부터 config를 받을때까지 기다린다
        while (!ConfigManager.Get<SlotsConfig>().GlobalDecoEnabled)
        {
            yield return new WaitForSeconds(0.5f);
            timeout++;
            if (timeout > 20) break; // 10초후 타임아웃
        }

        // The loop only leaves with timeout above 20 through the break, so a count of 20 or less
        // means the flag turned on.
        if (timeout <= 20)
        {
            string assetName = string.Empty;
            // get last decoration from server's config
            GlobalScreenConfig config;
            yield return AssetBundleManager.GetAssetFromBundle<GlobalScreenConfig>("main", "globalDecorations/globalDecorationConfig",
                (prefab) =>
                    {
                        if (prefab != null)
                        {
                            config = prefab;
                            // 로컬은 month -1
                            int idx = (System.DateTime.Now.Month - 1);
                            // An out-of-range or null entry leaves assetName empty, which skips
                            // the second bundle load.
                            if (idx < config.decorations.Length
                                && config.decorations[idx] != null)
                            {
                                assetName = config.decorations[idx];
                            }
                        }
                    }, true);
            
            if (assetName != string.Empty)
                yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", string.Format("globalDecorations/{0}", assetName),
                    (prefab) =>
                    {
                        if (prefab != null)
                        {
                            fxObj = GameObject.Instantiate(prefab) as GameObject;
                            fxObj.transform.parent = this.transform;
                            // Pushes the effect 100 units along local z.
                            fxObj.transform.localPosition += Vector3.forward * 100f;
                        }
                    }, true);            
        }        
    }

    void Update()
    {
        if (fxObj == null) return;

        var bActive = EffectsManager.GetInstance().bgFxEnabled;        
        if (bActive)
        {
            bActive = ConfigManager.Get<SlotsConfig>().GlobalDecoEnabled;
        }

        if (bActive)
        {
            // SetActive is only called when the active state actually has to change.
            if (!fxObj.activeSelf)
            {
                fxObj.SetActive(bActive);
            }
        }
        else
        {
            if (fxObj.activeSelf)
            {
                fxObj.SetActive(bActive);
            }
        }
    }
}
