/*
 * Plain data holders with public fields and no methods, one class per payload shape;
 * [Serializable] lets Unity's serialization and JsonUtility read and write those public fields.
 */
using System;

namespace DorveRo.Segmentation 
{
    /// <summary>
    /// Fields missing from the source keep C# defaults: strings null, bools false, ints 0.
    /// </summary>
    [Serializable]
    public class LeanplumIMData
    {
        public string actionName;
        public string actionType;
        public string actionData;
        public string actionText;
        public string messageText;
        public string titleText;
        public bool hasCloseButton;
        public string imagePathOrData;
        public string nextMessageId;          // ID for next IM message
        public string messageId;              // ID for current IM message
        public int contentWidth;
        public int contentHeight;
    }

    /// <summary>
    /// The banner and blocker classes share an id, priority and recurs layout under different field
    /// names.
    /// </summary>
    [Serializable]
    public class LeanplumPromoBannerData
    {
        public string actionName;
        public string bannerImage;
        public string bannerId;
        public int bannerPriority;
        public int recurs;
    }

    [Serializable]
    public class LeanplumPromoBlockerData
    {
        public string actionName;
        public string custom;
        public string backgroundImage;
        public string acceptButtonText;
        public string acceptButtonAction;
        public string acceptButtonData;
        public string blockerId;
        public int recurs;
        public int blockerPriority;
    }

    /// <summary>
    /// Unlike most classes here, this one has no actionName field; AskForPush also lacks it.
    /// </summary>
    [Serializable]
    public class LeanplumLowFundsData
    {
        public string backgroundImage;
        public string title;
        public string description;
    }

    [Serializable]
    public class LeanplumCouponData
    {
        public string actionName;
        public string attribution;
        public string couponCode;
        public string titleText;
        public string messageText;
        public string buttonText;
    }

    [Serializable]
    public class LeanplumAskForPushData
    {
        public string messageText;
        public string titleText;
        public string backgroundImage;
        public string acceptText;
        public string rejectText;
    }


} // namespace
