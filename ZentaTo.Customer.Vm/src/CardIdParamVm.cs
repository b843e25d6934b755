/*
 * Wraps a single integer Id so it can travel as an object.
 */
namespace ZentaTo.Customer.Vm
{
    public class CardIdParamVm
    {
        public int Id { get; set; }
    }
}
