namespace ZentaTo.Customer.Vm
{
    /// <summary>
    /// A recently used autopay store.
    /// </summary>
    public class LatestAutopayStore
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public string Address { get; set; }
    }
}
