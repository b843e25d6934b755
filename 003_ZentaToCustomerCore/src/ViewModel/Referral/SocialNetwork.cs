namespace ZentaTo.Customer.Core.ViewModel.Referral
{
    /// <summary>
    /// All is 4, a separate value and not a bit mix of the other three.
    /// </summary>
    public enum SocialNetwork
    {
        Whatsapp = 1,
        Facebook = 2,
        Twitter = 3,
        All = 4
    }
}
