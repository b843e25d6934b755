namespace ZentaTo.Customer.Vm
{
    /// <summary>
    /// A recent transfer recipient; Order sets the order in which these are listed.
    /// </summary>
    public class LatestTransferCustomer
    {
        public string CustomerId { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string Image { get; set; }
        public long Order { get; set; }
    }
}
