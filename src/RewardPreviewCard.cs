using UnityEngine;

/// <summary>
/// A reward preview card with a web image that falls back to a placeholder sprite, overlay text, a
/// snipe banner, a name and a buy button.
/// </summary>
public class RewardPreviewCard : MonoBehaviour
{
    tk2dSprite tempImage;                                   // placeholder to use when no image exists from url
    GameObject rewardImagePlane;                            // image of the reward
    tk2dTextMesh rewardNameTxt;                             // name of the reward
    ScalingButton purchaseButton;                           // purchase button for this reward

    CardSnipe cardSnipe;                                    // Text and bg used to reveal a card from the back

    tk2dTextMesh propertyTxt;                               // The text for the overlay
    tk2dSlicedSprite propertyOverlayBG;

    /// <summary>
    /// All child paths must exist; a missing one throws here. The image plane starts hidden until a
    /// load succeeds.
    /// </summary>
    private void Awake()
    {
        rewardImagePlane = transform.FindChild( "Top/Image" ).gameObject;
        rewardImagePlane.SetActive( false );

        propertyOverlayBG = GameObjectUtils.GetChildGameObjectByName( this.gameObject, "PropertyOverlay" ).gameObject.GetComponent<tk2dSlicedSprite>();
        propertyTxt = GameObjectUtils.GetChildGameObjectByName( this.gameObject, "PropertyOverlay/PropertyText" ).gameObject.GetComponent<tk2dTextMesh>();
        tempImage = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Top/TempImage").gameObject.GetComponent<tk2dSprite>();
        cardSnipe = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Top/CardSnipe").gameObject.GetComponent<CardSnipe>();
        rewardNameTxt = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Bottom/RewardName").gameObject.GetComponent<tk2dTextMesh>();
        purchaseButton = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Bottom/BuyButton").gameObject.GetComponent<ScalingButton>();
    }

    // Hide or show the property overlay bg and text
    public void SetPropertyOverlayVisible( bool isVisible )
    {
        propertyOverlayBG.gameObject.SetActive( isVisible );
    }

    // Update the property overlay text
    public void SetPropertyText( string text )
    {
        tk2dTextMeshUtils.SetText( propertyTxt, text );
    }

    public void SetCardSnipeVisible( bool isVisible )
    {
        this.cardSnipe.gameObject.SetActive( isVisible );
    }

    public void SetCardSnipeInfo( Color color, string text )
    {
        this.cardSnipe.SetFillColor( color );
        this.cardSnipe.SetText( text );
    }

    // Sets the reward name on the card
    public void SetRewardName( string name )
    {
        tk2dTextMeshUtils.SetText( rewardNameTxt, name );
    }

    // Loads the reward's image from the web
    public void LoadRewardImage( string imgUrl )
    {
        // The placeholder shows while the load is in progress.
        tempImage.gameObject.SetActive( true );
        rewardImagePlane.SetActive( false );
        // A null or empty URL goes straight to the placeholder, with no request.
        if ( imgUrl != null && imgUrl != string.Empty )
        {
            WWWImageGet.GetDataForImageURL( imgUrl, rewardImagePlane, this.OnImageLoadSuccess, this.OnImageLoadFailed, true );
        }
        else
        {
            DisplayTempImage();
        }
    }

    // Image load success callback
    private void OnImageLoadSuccess( WWW connection, string imageUrl, Texture2D texture )
    {
        try
        {
            if ( rewardImagePlane != null )
            {
                // Any exception here is logged, and the placeholder stays visible.
                rewardImagePlane.GetComponent<Renderer>().material.mainTexture = texture;
                rewardImagePlane.GetComponent<Renderer>().material.shader = Shader.Find( "tk2d/BlendVertexColor" );
                connection.LoadImageIntoTexture( texture );
                rewardImagePlane.SetActive( true );
            }

            if ( tempImage != null )
            {
                tempImage.gameObject.SetActive( false );
            }
        }
        catch ( System.Exception e )
        {
            PSLog.LogError( this, "Error loading preview reward image[" + imageUrl + "]: " + e, true );
        }
    }

    // Image load failure callback
    private void OnImageLoadFailed( string imageUrl, string error )
    {
        PSLog.Log( "OnImageLoadFailed TEST: this[" + this + "]" );
        DisplayTempImage();

        PSLog.LogError( this, "Error loading preview reward image[" + imageUrl + "]: " + error, true );
    }

    private void DisplayTempImage()
    {
        if ( tempImage != null )
        {
            tempImage.gameObject.SetActive( true );
        }

        if ( rewardImagePlane != null )
        {
            rewardImagePlane.SetActive( false );
        }
    }

    // Sets all of the data needed for the card's purchase button
    public void SetPurchaseButtonData( string cost, BaseButton.ButtonHandlerDelegate pressHandler, object tag )
    {
        purchaseButton.SetButtonText( cost );
        // Handlers are added each call and never removed, so calling this again on the same card
        // makes one press run every handler added.
        purchaseButton.ButtonPressedEvent += pressHandler;
        purchaseButton.Tag = tag;
    }
}
