/*
 * Extends the shared AuthTokenVm with a Data string, an integer Status and a Decoupling flag.
 */
using ZentaTo.Shared.Vm;

namespace ZentaTo.Customer.Vm
{
    public class CustomerAuthTokenVm : AuthTokenVm
    {
        public string Data { get; set; }
        public int Status { get; set; }
        public bool Decoupling { get; set; }
    }
}
