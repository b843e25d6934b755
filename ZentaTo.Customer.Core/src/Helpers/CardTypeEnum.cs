namespace ZentaTo.Customer.Core.Helpers
{
    /// <summary>
    /// Card type ids with a meaning of their own. The ZentaTo card is the prepaid card that carries
    /// a balance and no brand.
    /// </summary>
    public enum CardTypeEnum
    {
        ZentaToCard = 3,
        ZentaToTestingCard = 4
    }
}
