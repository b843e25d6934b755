/*
 * Wraps one string Value so it can travel as an object.
 */
namespace ZentaTo.Customer.Vm
{
    public class StringVm
    {
        public string Value { get; set; }
    }
}
