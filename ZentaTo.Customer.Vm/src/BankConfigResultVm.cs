namespace ZentaTo.Customer.Vm
{
    /// <summary>
    /// Bank look of a card: call center, colours and image name.
    /// </summary>
    public class BankConfigResultVm
    {
        public string CallCenter { get; set; }
        public string Color { get; set; }
        public string TextColor { get; set; }
        public string Image { get; set; }
    }
}
