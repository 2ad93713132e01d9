/*
 * Builds and tears down the slot game's logo for the game transition. CreateGameLogo starts a
 * coroutine that makes an empty GameLogo object and loads the game's card data from its asset
 * bundle. When a texture is found it adds a sprite child, then puts everything on the 2D
 * transition layer and hands the object to the callback. DestroyGameLogo removes tk2dSprite
 * children and may unload the card bundles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SlotsGameTransition : GameTransition
{
    protected override float GetLogoTweenInStartScale()
    {
        return 2.0f;
    }

    protected override Vector3 GetLogoTweenTargetPos()
    {
        return new Vector3(0.0f, 100.0f, -13.0f);
    }

    protected override void CreateGameLogo(Action<GameObject> callback)
    {
        StartCoroutine(coCreateGameLogo(callback));
    }

    private IEnumerator coCreateGameLogo(Action<GameObject> callback)
    {
        // Attempt to load the transition texture
        GameObject gameLogo = new GameObject();
        gameLogo.name = "GameLogo";
        gameLogo.transform.localScale = Vector3.one;

        string bundle = ConfigManager.Get<SlotsConfig>().GetBundleForGameCard(gameName);
        string asset = "slotsgamecarddata";

        yield return AssetBundleManager.GetAssetFromBundle<SlotsGameCardData>(bundle, asset,
            new AssetBundleManager.AssetLoadedCallback<SlotsGameCardData>((cardData) =>
            {
                if (cardData != null)
                {
                    // TransitionTexture is used when set, with LogoTexture as the fallback; with
                    // neither, no child is added.
                    Sprite transitionTexture = 	(cardData.TransitionTexture != null ? cardData.TransitionTexture : cardData.LogoTexture);
                    if(transitionTexture != null)
                    {
                        GameObject logoGO = new GameObject();
                        SpriteRenderer sprite = logoGO.AddComponent<SpriteRenderer>();
                        sprite.sprite = transitionTexture;
                        logoGO.name = "logo";
                        logoGO.transform.parent = gameLogo.transform;
                        // The child sits 10 units in front of its parent on z and takes its scale
                        // from the card data.
                        logoGO.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
                        logoGO.transform.localScale = cardData.TransitionScale;
                    }
                }
            }), true, true, false, true);

        // Runs after the load so the new child is on the layer too; the callback still fires when
        // nothing loaded, with an empty GameLogo.
        CameraUtils.SetLayerRecursively(gameLogo, (int)Layer.TRANSITION_2D);
        callback(gameLogo);
    }

    protected override void DestroyGameLogo()
    {
        tk2dSprite[] sprites = gameLogo.transform.GetComponentsInChildren<tk2dSprite>();
        foreach (tk2dSprite sprite in sprites)
        {
            DynamicSpriteManager.DestroySprite(sprite);
        }

        // Bundles are unloaded only when the game has no progressive and its progressive is not
        // disabled.
        if (!MetaControllers.GetInstance().ProgressiveController.getGameHasProgressive(GameManager.GetInstance().GameID)
                && !MetaControllers.GetInstance().ProgressiveController.getProgressiveDisabled(gameName))
        {
            AssetBundleManager.UnloadBundle(ConfigManager.Get<SlotsConfig>().GetBundleForGameCard(GameManager.GetInstance().GameID));
            AssetBundleManager.UnloadBundle(ConfigManager.Config.GetBundleForGameCard(GameManager.GetInstance().GameID));
        }
    }
}
