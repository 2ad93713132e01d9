/*
 * Displays a card for one reward category, with the category name as its only input. Init stores
 * that name, hides the header and name objects, marks the card available and starts the download
 * wait coroutine. OnCardReady loads the "carddata" asset from the category's bundle and builds a
 * background sprite from its texture under the "Top" child. It then hides the default sprite and,
 * at normal time scale, starts the loaded-effects coroutine. ShowCard later reveals the header and
 * the name in uppercase. The lock check always reports the card ready and unlocked.
 */
using UnityEngine;
using DorveRo.LiteConfig;
using System;

// base card data
// using data from the Reward Category bundle

public class RewardCategoryCard : MenuCardDynamic
{
    protected string categoryName;

    // The category header shown over this card
    public GameObject categoryHeaderObject = null;

    // The category header name shown over this card
    public GameObject categoryNameObject = null;

    /// <summary>
    /// After the base cleanup, the background sprite is destroyed and its reference cleared, so a
    /// repeated call skips it.
    /// </summary>
    protected override void DestroyDynamicSprites()
    {
        base.DestroyDynamicSprites();

        // Destroy the image for this card
        if ( this.background != null )
        {
            tk2dSprite.Destroy( this.background );
            this.background = null;
        }
    }

    /// <summary>
    /// Sets status to READY and configures the card as unlocked each time, and returns false.
    /// </summary>
    protected override bool CheckLocked()
    {
        status = ProgressCard.Status.READY;
        ConfigureLocked( false, 0 );
        return false;
    }

    /// <summary>
    /// Null here; GetDownloadBundles supplies the card bundle as the download list instead.
    /// </summary>
    protected override string GetCardDownloadBundle()
    {
        return null;
    }

    protected override string GetCardBundle()
    {
        // The lookup keys on categoryName, which Init assigns.
        return ConfigManager.Config.GetBundleForRewardCategoryCard( this.categoryName );
    }

    // Gets the bundles we need to download for this card.
    protected override System.Collections.Generic.List<string> GetDownloadBundles()
    {
        // The list is built on the first call and cached, so later calls return it even if
        // categoryName changes.
        if ( this.downloadBundleNames == null )
        {
            this.downloadBundleNames = new System.Collections.Generic.List<string>();
            this.downloadBundleNames.Add( GetCardBundle() );
        }
        return this.downloadBundleNames;
    }

    protected override void OnCardReady()
    {
        string bundle = GetCardBundle();
        LoadCardDataFromAssetBundle<MenuCardDynamicData>( bundle, "carddata", cardData =>
                {
                    if ( cardData == null )
                    {
                        // On missing data the callback exits before prepared is set, so the card
                        // stays unprepared.
                        return;
                    }

                    Transform topTransform = transform.Find( "Top" );
                    // The sprite arrives through a callback, so the rest of the setup runs only
                    // once creation finishes.
                    DynamicSpriteManager.GetInstance().CreateSpriteFromTexture( "Background", cardData.backgroundTexture, topTransform, cardData.backgroundPosition, cardSprite =>
                        {
                            // Save references to sprite so it can be destroyed later.
                            this.spritesFromTextures = new System.Collections.Generic.List<tk2dSprite>()
                            {
                                cardSprite
                            };

                            // The placeholder is hidden whether or not a sprite was created.
                            Transform defaultSpriteTransform = topTransform.FindChild( "DefaultSprite" );
                            if ( defaultSpriteTransform != null && defaultSpriteTransform.gameObject != null )
                            {
                                defaultSpriteTransform.gameObject.SetActive( false );
                            }

                            if ( cardSprite != null )
                            {
                                this.background = cardSprite;
                                this.background.scale = cardData.backgroundScale;
                                this.background.transform.localRotation = new Quaternion( 0, 0, 0, 0 );

                                // This fixed position replaces the backgroundPosition passed to
                                // the sprite creation above.
                                this.background.transform.localPosition = new Vector3( -10, 320, 1 );
                                // The sprite takes the layer of "Top" so it draws with the rest of
                                // the card.
                                this.background.gameObject.layer = topTransform.gameObject.layer;
                            }

                            // The loaded effects are only played when the game is not running at a very low time scale.
                            if ( Time.timeScale >= .25f )
                            {
                                if ( background != null )
                                {
                                    // Hide the background so the loaded effects can reveal it.
                                    background.gameObject.SetActive( false );
                                }

                                if ( defaultSpriteTransform != null && defaultSpriteTransform.gameObject != null )
                                {
                                    defaultSpriteTransform.gameObject.SetActive( false );
                                }

                                StartCoroutine( coShowCardLoadedEffects() );
                            }

                            // Set even when cardSprite is null, so a failed sprite still marks the
                            // card prepared.
                            prepared = true;
                        } );
                } );
    }

    // When the card transitions ot the READY state, show it.
    protected override void ShowCard()
    {
        base.ShowCard();

        if ( this.categoryNameObject != null )
        {
            this.categoryNameObject.SetActive( true );

            tk2dTextMesh tm = this.categoryNameObject.GetComponent<tk2dTextMesh>();
            if ( tm == null )
            {
                PSLog.LogWarning( "CategoryName object in RewardCategoryCard doesn't contain a tk2dTextMesh component!" );
            }
            else
            {
                // The stored name is shown in uppercase.
                tk2dTextMeshUtils.SetText( tm, categoryName.ToUpper() );
            }
        }

        if ( this.categoryHeaderObject != null )
        {
            this.categoryHeaderObject.SetActive( true );
        }
    }

    //
    // Initializes the reward category card with its category name.
    //
    public override void Init( string categoryName )
    {
        base.Init( categoryName );

        // Stored after base.Init returns.
        this.categoryName = categoryName;

        if ( this.categoryHeaderObject != null )
        {
            this.categoryHeaderObject.SetActive( false );
        }

        if ( this.categoryNameObject != null )
        {
            this.categoryNameObject.SetActive( false );
        }

        // The card is marked available at once; the lock check never blocks it.
        ConfigureAvailability( Availability.Available );

        StartCoroutine( coWaitForDownload() );
    }
}
