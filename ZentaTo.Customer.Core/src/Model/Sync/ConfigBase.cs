/*
 * Base configuration holding a single integer Iva value.
 */
namespace ZentaTo.Customer.Core.Model.Sync
{
    public class ConfigBase
    {
        public int Iva { get; set; }
    }
}
