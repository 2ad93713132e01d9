/*
 * Shows one purchased reward in a dialog with a scrolling text column. Awake caches the name and
 * location text meshes, the image plane and the slider. Start attaches a mask to the scroll area
 * and hides the slider content; OnAnimateInComplete later reveals it and starts an auto-scroll.
 * Populate looks up the content blocks and stacks them into a ScrollableTextfield according to the
 * reward's state, checked in the order refunded, canceled, expired, redeemed, otherwise active. It
 * then sizes the slider from the stacked height. The thumbnail is fetched asynchronously and
 * applied in a callback.
 */
using System;
using DorveRo.Network;
using UnityEngine;

/// @class	ViewPurchasedRewardDialog
///
/// @brief	Dialog showing the details of a purchased reward.
public class ViewPurchasedRewardDialog : Dialog
{
    /// <summary>
    /// The slider scrolls the text column. m_sliderUiObj is its anchor/ui child, the same object
    /// Populate searches for its blocks.
    /// </summary>
    private Slider m_slider;
    private GameObject m_sliderUiObj;

    private tk2dTextMesh nameText;
    private tk2dTextMesh locationText;
    private GameObject rewardImagePlane;
    private GameObject redemptionCodeBlock;
    private GameObject expirationBlock;
    private GameObject contactNumberBlock;
    private GameObject hoursOfOperationBlock;
    private GameObject redeemInstructionsBlock;
    private GameObject termsBlock;
    private GameObject refundPolicyBlock;
    private GameObject descriptionBlock;
    private GameObject urlInfoBlock;
    private GameObject cancelRewardBlock;
    /// <summary>
    /// State banner blocks, found by Populate. Exactly one of them is stacked per reward, and the
    /// others are deactivated.
    /// </summary>
    GameObject m_refundedBlock = null;
    GameObject m_canceledBlock = null;
    GameObject m_redeemedBlock = null;
    GameObject m_expiredBlock = null;

    protected override void Awake()
    {
        base.Awake();

        /********************
          * One time setup stuff
          */
        nameText = BodyObject.GetChildGameObjectByName("SharedShell/RewardNameText").GetComponent<tk2dTextMesh>();
        locationText = BodyObject.GetChildGameObjectByName("SharedShell/RewardLocationText").GetComponent<tk2dTextMesh>();

        rewardImagePlane = BodyObject.GetChildGameObjectByName("SharedShell/RewardImage/RewardImagePlane").gameObject;

        var innerScrollArea = BodyObject.GetChildGameObjectByName("InnerTextScrollArea");
        m_slider = innerScrollArea.GetChildGameObjectByName("Slider").GetComponent<Slider>();
        m_sliderUiObj = m_slider.gameObject.GetChildGameObjectByName("anchor").GetChildGameObjectByName("ui");
    }

    protected override void Start()
    {
        var innerScrollArea = BodyObject.GetChildGameObjectByName("InnerTextScrollArea");
        var innerFill = innerScrollArea.GetChildGameObjectByName("InnerFill");
        var mask = innerFill.AddComponent<DialogMask>();
        // The mask is created by a coroutine. Its callback parents the mask under the DialogMask,
        // sets local y to 86 and z to −20, resets the scale, and moves the whole mask hierarchy to
        // the UILayoutCamera layer.
        StartCoroutine(mask.coCreate(DialogMask.AnchorType.DIALOG, 0f, 0f, 0, 0, Vector3.zero,
        (GameObject maskGO) =>
        {
            maskGO.name = "UIDialogMask";
            maskGO.transform.parent = mask.transform;
            maskGO.transform.localPosition = new Vector3(maskGO.transform.localPosition.x, 86f, -20f);
            maskGO.transform.localScale = Vector3.one;
            CameraUtils.SetLayerRecursively(maskGO, LayerMask.NameToLayer("UILayoutCamera"));
        }));

        // The content stays hidden until OnAnimateInComplete, so it is not visible while the
        // dialog animates in.
        m_sliderUiObj.SetActive(false);
        base.Start();
    }

    override public void OnAnimateInComplete()
    {
        m_sliderUiObj.SetActive(true);
        m_slider.autoScroll(new Vector3(0, 40, 0), 2, true);
        base.OnAnimateInComplete();
    }

    override public void OnDeactivated(bool animateOut)
    {
        // Hiding again on deactivation means the next opening also starts with the content hidden.
        m_sliderUiObj.SetActive(false);
        base.OnDeactivated(animateOut);
    }

    /// <summary>
    /// Height in the collider's local units. With center.y 10 and size.y 40, the top is 30 and the
    /// bottom −10, giving 40. Abs keeps the result positive if size.y were negative.
    /// </summary>
    private float GetColliderHeight(BoxCollider box)
    {
        return Mathf.Abs(GetTop(box) - GetBottom(box));
    }

    private float GetTop(BoxCollider box)
    {
        return box.center.y + (box.size.y / 2);
    }

    private float GetBottom(BoxCollider box)
    {
        return box.center.y - (box.size.y / 2);
    }


    /// @fn	public void Populate(IPurchasedReward reward)
    ///
    /// @brief	Populates the dialog with the given purchased reward.
    ///
    /// @param	reward	The purchased reward to show.
    public void Populate(IPurchasedReward reward)
    {
        // Blocks are looked up on every call under the cached slider, so Awake must have run
        // first. Every block except the cancel and URL blocks is used without a null check and
        // must exist in the hierarchy.
        var ui = m_slider.gameObject.GetChildGameObjectByName("anchor").GetChildGameObjectByName("ui");
        redemptionCodeBlock = ui.GetChildGameObjectByName("RedemptionCodeBlock");
        expirationBlock = ui.GetChildGameObjectByName("ExpirationBlock");
        contactNumberBlock = ui.GetChildGameObjectByName("ContactNumberBlock");
        hoursOfOperationBlock = ui.GetChildGameObjectByName("HoursOfOperationBlock");
        redeemInstructionsBlock = ui.GetChildGameObjectByName("RedeemInstructionsBlock");
        termsBlock = ui.GetChildGameObjectByName("TermsBlock");
        refundPolicyBlock = ui.GetChildGameObjectByName("RefundPolicyBlock");
        descriptionBlock = ui.GetChildGameObjectByName("DescriptionBlock");
        urlInfoBlock = ui.GetChildGameObjectByName("URLInfoBlock");
        cancelRewardBlock = ui.GetChildGameObjectByName("CancelRewardBlock");
        m_refundedBlock = ui.GetChildGameObjectByName("RefundedBlock");
        m_canceledBlock = ui.GetChildGameObjectByName("CanceledBlock");
        m_redeemedBlock = ui.GetChildGameObjectByName("RedeemedBlock");
        m_expiredBlock = ui.GetChildGameObjectByName("ExpiredBlock");

        // UserCanCancel only logs here. Whether the cancel block is visible is decided later, in
        // the active branch.
        if (reward.UserCanCancel)
        {
            Debug.LogWarning("User can cancel this reward:" + reward.Name);
        }

        var scrollableText = new ScrollableTextfield();
        // The padding of 50 is added to the stacked height when deciding whether the text needs to
        // scroll.
        scrollableText.padding = 50;

        setRewardName(reward.NameShort);
        setLocation(reward);
        LoadRewardImage(reward.ImageThumbUrl);

        // The redemption code block is stacked first for every reward state.
        var block = new TextBlock(redemptionCodeBlock);
        block.Set("Body", reward.RedemptionCode);
        scrollableText.AddBlock(block);

        // The cancel and URL blocks start hidden. Only the active branch can turn them back on,
        // and both are null-checked, so they may be absent.
        if (cancelRewardBlock != null)
        {
            cancelRewardBlock.SetActive(false);
        }
        if (urlInfoBlock != null)
        {
            urlInfoBlock.SetActive(false);
        }

        // The checks are ordered by precedence. A reward that is both refunded and expired shows
        // only the refunded banner.
        if (reward.IsRefunded)
        {
            // For refunded, canceled and expired rewards, only the redemption code and the single
            // banner are stacked. All detail blocks and the other banners are deactivated.
            block = new TextBlock(m_refundedBlock);
            scrollableText.AddBlock(block);
            expirationBlock.SetActive(false);
            contactNumberBlock.SetActive(false);
            hoursOfOperationBlock.SetActive(false);
            redeemInstructionsBlock.SetActive(false);
            termsBlock.SetActive(false);
            refundPolicyBlock.SetActive(false);
            descriptionBlock.SetActive(false);
            m_canceledBlock.SetActive(false);
            m_redeemedBlock.SetActive(false);
            m_expiredBlock.SetActive(false);
        }
        else if (reward.IsCanceled)
        {
            block = new TextBlock(m_canceledBlock);
            scrollableText.AddBlock(block);
            expirationBlock.SetActive(false);
            contactNumberBlock.SetActive(false);
            hoursOfOperationBlock.SetActive(false);
            redeemInstructionsBlock.SetActive(false);
            termsBlock.SetActive(false);
            refundPolicyBlock.SetActive(false);
            descriptionBlock.SetActive(false);
            m_refundedBlock.SetActive(false);
            m_redeemedBlock.SetActive(false);
            m_expiredBlock.SetActive(false);
        }
        else if (reward.IsExpired)
        {
            block = new TextBlock(m_expiredBlock);
            scrollableText.AddBlock(block);
            expirationBlock.SetActive(false);
            contactNumberBlock.SetActive(false);
            hoursOfOperationBlock.SetActive(false);
            redeemInstructionsBlock.SetActive(false);
            termsBlock.SetActive(false);
            refundPolicyBlock.SetActive(false);
            descriptionBlock.SetActive(false);
            m_refundedBlock.SetActive(false);
            m_redeemedBlock.SetActive(false);
            m_canceledBlock.SetActive(false);
        }
        else if (reward.IsRedeemed)
        {
            // A redeemed reward gets its banner plus the contact, hours, instructions, terms,
            // refund and description blocks. It gets no expiration, cancel link or URL block.
            block = new TextBlock(m_redeemedBlock);
            scrollableText.AddBlock(block);

            block = new TextBlock(contactNumberBlock);
            block.Set("Body", reward.RedemptionPhone);
            scrollableText.AddBlock(block);

            block = new TextBlock(hoursOfOperationBlock);
            block.Set("Body", reward.RedemptionHours);
            scrollableText.AddBlock(block);

            block = new TextBlock(redeemInstructionsBlock);
            block.Set("Body", reward.RedemptionInstructionsExtended);
            scrollableText.AddBlock(block);

            block = new TextBlock(termsBlock);
            block.Set("Body", reward.TermsAndConditionsExtended);
            scrollableText.AddBlock(block);

            block = new TextBlock(refundPolicyBlock);
            block.Set("Body", reward.RefundPolicy);
            scrollableText.AddBlock(block);

            block = new TextBlock(descriptionBlock);
            block.Set("Body", reward.Description);
            scrollableText.AddBlock(block);

            expirationBlock.SetActive(false);
            m_refundedBlock.SetActive(false);
            m_canceledBlock.SetActive(false);
            m_expiredBlock.SetActive(false);
        }
        else
        {
            block = new TextBlock(expirationBlock);
            System.DateTime expiresDate = reward.Expires;
            // The difference is measured from midnight today, and the int cast drops the fraction.
            // An expiry 60 hours after midnight gives TotalDays 2.5, which becomes 2.
            TimeSpan difference = expiresDate - DateTime.Today;
            int daysLeft = (int)difference.TotalDays;

            // Shows the full month name, a two-digit day and a four-digit year, formatted with the
            // current culture, then a new line with the days-left text.
            string expire = expiresDate.ToString("MMMM dd, yyyy") + "\n" + daysLeftText(daysLeft);
            block.Set("Body", expire);
            scrollableText.AddBlock(block);

            if (null != cancelRewardBlock)
            {
                // The cancel block is added to the stack before UserCanCancel decides whether it
                // is visible.
                URLTextBlock urlCancelBlock = new URLTextBlock(cancelRewardBlock);

                scrollableText.AddBlock(urlCancelBlock);

                cancelRewardBlock.SetActive(reward.UserCanCancel);

                HyperLinkText link = cancelRewardBlock.GetComponentInChildren<HyperLinkText>();
                if (null != link)
                {
                    // Tapping the link requests CancelRewardDialog from the main asset bundle and
                    // passes this same reward to it once it loads. It closes this dialog right
                    // after the request, without waiting for the load callback.
                    link.SetLinkCallback(() =>
                    {
                        DialogManager.GetInstance().ShowDialogInAssetBundle(
                            "main",
                            "prefabs/Dialogs/CancelRewardDialog",
                            (dialog) =>
                            {
                                CancelRewardDialog cancelRewardDialog = dialog.GetComponent<CancelRewardDialog>();
                                // If the loaded dialog lacks the CancelRewardDialog component, the
                                // reward is not handed over.
                                if (cancelRewardDialog != null)
                                {
                                    cancelRewardDialog.SetReward(reward);
                                }
                            },
                            DialogManager.DialogTagEnum.None,
                            null,
                            false);

                        OnClose(false);
                    });
                }
            }

            block = new TextBlock(contactNumberBlock);
            block.Set("Body", reward.RedemptionPhone);
            scrollableText.AddBlock(block);

            block = new TextBlock(hoursOfOperationBlock);
            block.Set("Body", reward.RedemptionHours);
            scrollableText.AddBlock(block);

            block = new TextBlock(redeemInstructionsBlock);
            block.Set("Body", reward.RedemptionInstructionsExtended);
            scrollableText.AddBlock(block);

            block = new TextBlock(termsBlock);
            block.Set("Body", reward.TermsAndConditionsExtended);
            scrollableText.AddBlock(block);

            block = new TextBlock(refundPolicyBlock);
            block.Set("Body", reward.RefundPolicy);
            scrollableText.AddBlock(block);

            block = new TextBlock(descriptionBlock);
            block.Set("Body", reward.Description);
            scrollableText.AddBlock(block);

            // The URL block is shown only when the link URL, label and description are all
            // non-empty and the block exists. Otherwise it stays hidden.
            if (!string.IsNullOrEmpty(reward.LinkUrl) && !string.IsNullOrEmpty(reward.LinkLabel) && !string.IsNullOrEmpty(reward.LinkDescription) && urlInfoBlock != null)
            {
                urlInfoBlock.SetActive(true);
                URLTextBlock urlblock = new URLTextBlock(urlInfoBlock);
                urlblock.SetURL(reward.LinkLabel, reward.LinkUrl);
                urlblock.Set("URL Description", reward.LinkDescription);
                scrollableText.AddBlock(urlblock);
            }
            else if (urlInfoBlock != null)
            {
                urlInfoBlock.SetActive(false);
            }

            m_refundedBlock.SetActive(false);
            m_canceledBlock.SetActive(false);
            m_redeemedBlock.SetActive(false);
            m_expiredBlock.SetActive(false);
        }

        // If the stacked height plus padding fits the window, scrolling is turned off. Otherwise
        // the overflow becomes the scroll range. For example, a window of 400 and text of 550 + 50
        // = 600 leave 200 to scroll.
        float innerWindowHeight = GetColliderHeight(m_slider.SliderCollider);

        float textFieldHeight = scrollableText.Height() + scrollableText.padding;

        if (textFieldHeight <= innerWindowHeight)
        {
            m_slider.SetSlideable(false);
        }
        else
        {
            // The anchor is reset to zero before the new bounds are set, so a scroll offset from
            // an earlier call does not carry over.
            m_slider.SetUIAnchorPosition(new Vector3(0f, 0f, 0f));
            m_slider.SetUIBounds(0f, 0f, 0f, textFieldHeight - innerWindowHeight);

            m_slider.SetSlideable(true);
        }
    }

    /// @fn	private void setRewardName(string text)
    ///
    /// @brief	Sets reward name
    ///
    /// @param	text	The text.
    private void setRewardName(string text)
    {
        tk2dTextMeshUtils.SetText(nameText, text);
    }

    /// @fn	private void setLocation(DorveRo.Network.IPurchasedReward reward)
    ///
    /// @brief	Sets a location
    ///
    /// @param	reward	The reward.
    private void setLocation(DorveRo.Network.IPurchasedReward reward)
    {
        // The display location is built from the outlet, property and location names plus the
        // category converted from TypeId. The string overload below then writes it to the text
        // mesh.
        string locationText = RewardsUtils.GetDisplayLocation(reward.OutletName, reward.PropertyName, reward.LocationName, RewardCategoryData.CategoryIntToEnum(reward.TypeId));
        setLocation(locationText);
    }

    /// @fn	private void setLocation(string text)
    ///
    /// @brief	Sets a location
    ///
    /// @param	text	The text.
    private void setLocation(string text)
    {
        tk2dTextMeshUtils.SetText(locationText, text);
    }


    /// @fn	private void LoadRewardImage(string imgUrl)
    ///
    /// @brief	Loads a reward image
    ///
    /// @param	imgUrl	URL of the image.
    private void LoadRewardImage(string imgUrl)
    {
        // The fetch is asynchronous. The result arrives later through OnImageLoadSuccess or
        // OnImageLoadFailed, so the image may appear after the rest of the dialog is filled.
        WWWImageGet.GetDataForImageURL(imgUrl, rewardImagePlane, OnImageLoadSuccess, OnImageLoadFailed, true);
    }

    /// @fn	private string daysLeftText(int daysLeft)
    ///
    /// @brief	Days left text
    ///
    /// @param	daysLeft	The days left.
    ///
    /// @return	.
    private string daysLeftText(int daysLeft)
    {
        // Only exactly 1 uses the singular. 0 and negative counts read "days", for example "(0
        // days from now)".
        string dayString = (daysLeft == 1) ? "day" : "days";
        return "(" + daysLeft + " " + dayString + " from now)";
    }


    #region Web traffic

    /// @fn	private void OnImageLoadSuccess(WWW connection, string imageUrl, Texture2D texture)
    ///
    /// @brief	Executes the image load success action
    ///
    /// @param	connection	The connection.
    /// @param	imageUrl  	URL of the image.
    /// @param	texture   	The texture.
    private void OnImageLoadSuccess(WWW connection, string imageUrl, Texture2D texture)
    {
        try
        {
            // The texture is assigned to the plane's material first, and the downloaded data is
            // then loaded into that same texture object. Any exception is logged and not rethrown.
            rewardImagePlane.GetComponent<Renderer>().material.mainTexture = texture;
            connection.LoadImageIntoTexture(texture);
        }
        catch (System.Exception e)
        {
            PSLog.LogError(this, "Error loading purchased reward image[" + imageUrl + "]: " + e, true, false);
        }
    }

    /// @fn	private void OnImageLoadFailed(string imageUrl, string error)
    ///
    /// @brief	Executes the image load failed action
    ///
    /// @param	imageUrl	URL of the image.
    /// @param	error   	The error.
    private void OnImageLoadFailed(string imageUrl, string error)
    {
        // On failure the error is only logged, and the image plane keeps whatever material texture
        // it already had.
        PSLog.LogError(this, "Error loading purchased reward image[" + imageUrl + "]: " + error, true, false);
    }

    #endregion

}
