/*
 * Bank account entry made of an id, a display name and a flag for missing data.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class BankAccountModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool MissingData { get; set; }
    }
}
