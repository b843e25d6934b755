namespace ZentaTo.Customer.Core.ViewModel.Referral
{
    /// <summary>
    /// All is 4, a separate value and not a bit mix of the others.
    /// </summary>
    public enum SocialNetwork
    {
        Whatsapp = 1,
        Facebook = 2,
        Twitter = 3,
        All = 4,
        Instagram = 5
    }
}
