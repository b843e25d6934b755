/*
 * Pairs an Id with a ConfigId in one request body.
 */
namespace ZentaTo.Customer.Vm
{
    public class CardConfigParamVm
    {
        public int Id { get; set; }
        public int ConfigId { get; set; }        
    }
}
