/*
 * Result of validating a payment token, with Amount and Tax as integers and Currency as text; the
 * type fixes no unit for the amounts.
 */
namespace ZentaTo.Customer.Vm
{
    public class ValidatePaymentTokenResultVm
    {
        public int Id { get; set; }
        public int Amount { get; set; }
        public int Tax { get; set; }
        public string Currency { get; set; }
        public bool Service { get; set; }
        public string LinkId { get; set; }
        public string Reference { get; set; }
    }
}
