namespace ZentaTo.Customer.Core.Model.Database.Realm
{
    /// <summary>
    /// Shape shared by the stored payment forms (cards and wallets), as in PayFormDb.
    /// </summary>
    public interface IPayFormDb
    {
        int Id { get; set; }
        int Currency { get; set; }
        string Balance { get; set; }
        string Color { get; set; }
    }
}
