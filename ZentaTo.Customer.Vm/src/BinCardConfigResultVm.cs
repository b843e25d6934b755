/*
 * Pairs an integer Id with an image string and has no logic.
 */
namespace ZentaTo.Customer.Vm
{
    public class BinCardConfigResultVm
    {
        public int Id { get; set; }
        public string Image { get; set; }
    }
} 
