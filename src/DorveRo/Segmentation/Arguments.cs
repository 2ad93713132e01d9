namespace DorveRo.Segmentation
{
    /// <summary>
    /// Names of the parameters sent with Leanplum events.
    /// </summary>
    public static class Arguments
    {
        public const string PromoId = "promoId";
    }
}
