/*
 * Two enums describing a currency change: which currency moved and why. Both start with Unknown at
 * zero, so a missing or default value reads as Unknown.
 */
namespace DorveRo.Network.Models
{
    public enum DeltaCurrencyType
    {
        Unknown = 0,

        Credits,

        Experience,

        Loyalty,

        Premium
    }

    /// <summary>
    /// Values are implicit, so order matters. For example, MegaLuckyMachine2 is 18, right after
    /// SuperLuckyMachine at 17, and Adventure is 19.
    /// </summary>
    public enum DeltaReason
    {
        Unknown = 0,

        BonusGame,

        Coupon,

        DailyBonus,

        FacebookAssociation,

        HourlyBonus,

        DoubleXpConversionBonus,

        LevelUp,

        ReelSpin,

        Purchase,

        ProgressiveJackpot,

        RatingBonus,

        VideoBonus,

        LadyLuckBonus,

        Quest,

        SlotsGamePlay,

        MegaLuckyMachine,
        SuperLuckyMachine,
        MegaLuckyMachine2,

        Adventure
    }
}
