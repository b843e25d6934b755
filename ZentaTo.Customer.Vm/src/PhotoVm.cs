/*
 * Wraps raw photo bytes in one object with no size check.
 */
namespace ZentaTo.Customer.Vm
{
    public class PhotoVm
    {
        public byte[] Photo { get; set; }
    }
}
