/*
 * Describes an in-app purchase product: credits, bonus percent, loyalty, decoration, USD values,
 * and the spin and experience-multiplier options. It can be built from a server IPurchaseBundle,
 * from explicit values that include a store price, or from a product id alone. SetPrice fills in
 * the store's formatted and numeric price afterwards. Each constructor sets a different set of
 * fields, and every field it skips keeps its default value.
 */
using System;
using DorveRo.Network.Models;
using UnityEngine;

namespace DorveRo.Network
{
    public class IapProduct
    {
        /// <summary>
        /// On this path FormattedPrice stays null and Price stays 0 until SetPrice is called.
        /// DecorationType is cast straight from the bundle value, with no check that it names a
        /// defined member.
        /// </summary>
        public IapProduct(IPurchaseBundle bundle)
        {
            BaseCredits = bundle.BaseCredits;
            BonusCreditsPercent = bundle.BonusCreditsPercent;
            CreditsTotal = bundle.CreditsTotal;
            DecorationType = (IapProductDecorationTypes) bundle.DecorationType;
            Loyalty = bundle.Loyalty;
            ProductId = bundle.ProductId;
            ProductType = bundle.Type;
            USDAmount = bundle.USDAmount;
            USDOriginalValue = bundle.USDOriginalValue;
            SpinEnabled = bundle.SpinEnabled;
            ExperienceMultiplierDuration = bundle.ExperienceMultiplierDuration;
            OGUrl = bundle.OGUrl;
        }

        /// <summary>
        /// Unlike the bundle constructor, this one sets the price fields itself and sets OGUrl to
        /// an empty string.
        /// </summary>
        public IapProduct(
            string productId,
            IapProductProductTypes type,
            long creditsTotal,
            long baseCredits,
            int bonusCreditsPercent,
            int loyalty,
            IapProductDecorationTypes decorationType,
            decimal usdAmount,
            string formattedPrice,
            decimal price,
            decimal usdOriginalValue,
            bool spinEnabled,
            TimeSpan? experienceMultiplierDuration)
        {
            BaseCredits = baseCredits;
            BonusCreditsPercent = bonusCreditsPercent;
            CreditsTotal = creditsTotal;
            DecorationType = decorationType;
            // A null or empty formatted price becomes "$0.00".
            FormattedPrice = String.IsNullOrEmpty(formattedPrice) ? "$0.00" : formattedPrice;
            Loyalty = loyalty;
            // Math.Round on a decimal rounds half to even, so 1.005 becomes 1.00 and 1.015 becomes
            // 1.02.
            Price = Math.Round(price, 2);
            ProductId = productId;
            ProductType = type;
            USDAmount = usdAmount;
            USDOriginalValue = usdOriginalValue;
            SpinEnabled = spinEnabled;
            ExperienceMultiplierDuration = experienceMultiplierDuration;
            OGUrl = String.Empty;
        }

        /// <summary>
        /// Only the id is set; strings stay null, numbers stay zero and DecorationType gets its
        /// default value.
        /// </summary>
        public IapProduct(string productId)
        {
            ProductId = productId;
        }

        public long BaseCredits { get; private set; }

        public int BonusCreditsPercent { get; private set; }

        public long CreditsTotal { get; private set; }

        public IapProductDecorationTypes DecorationType { get; private set; }

        public string FormattedPrice { get; private set; }

        public int Loyalty { get; private set; }

        public decimal Price { get; private set; }

        public string ProductId { get; private set; }

        public IapProductProductTypes ProductType { get; private set; }

        public decimal USDAmount { get; private set; }

        public decimal USDOriginalValue { get; private set; }

        public bool SpinEnabled { get; private set; }

        public TimeSpan? ExperienceMultiplierDuration { get; private set; }

        public string OGUrl { get; private set; }

        /// <summary>
        /// Unlike the explicit constructor, this does not replace an empty formatted price with
        /// "$0.00".
        /// </summary>
        public void SetPrice(string formattedPrice, decimal price)
        {
            FormattedPrice = formattedPrice;

            Price = Math.Round(price, 2);
        }

        /// <summary>
        /// SpinEnabled, ExperienceMultiplierDuration and OGUrl are left out of the text.
        /// </summary>
        public override string ToString()
        {
            return "IAPProduct: ProductType[" + ProductType +
                   "] ProductId[" + ProductId +
                   "] Price[" + Price +
                   "] FormattedPrice[" + FormattedPrice +
                   "] USDAmount[" + USDAmount +
                   "] USDOriginalValue[" + USDOriginalValue +
                   "] CreditsTotal[" + CreditsTotal +
                   "] BaseCredits[" + BaseCredits +
                   "] BonusCreditsPercent[" + BonusCreditsPercent +
                   "] Loyalty[" + Loyalty +
                   "] DecorationType[" + DecorationType + "]";
        }

        /// <summary>
        /// Nested enum that no member of this class reads or sets.
        /// </summary>
        public enum PurchaseBundlesType
        {
            Normal,
            StarterPack,
            Offer,
        }
    }
}
