/*
 * Wraps a movement list with a count and a balance; Count is set separately and is not computed
 * from the list.
 */
namespace ZentaTo.Customer.Vm
{
    using System.Collections.Generic;

    public class WalletMovementResponse
    {
        public int Count { get; set; }
        public MoneyVm Balance { get; set; }
        public List<MovementResponse> Movements { get; set; }
    }
}
