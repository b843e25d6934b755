/*
 * Deferral option with a period, a processor and a checked state. ToString returns Name, so
 * converting it to a string shows the name.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class DeferredModel : ItemModel
    {
        public int Period { get; set; }
        public int ProcessorId { get; set; }
        public bool Checked { get; set; }
        public override string ToString()
        {
            return this.Name;
        }
    }
}
