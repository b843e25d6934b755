/*
 * Update information with a nested Required version block and an update-required flag.
 */
namespace ZentaTo.Customer.Core.Model.Sync
{
    public class UpdateConfig : UpdateConfigBase
    {
        public UpdateConfigBase Required { get; set; }
        public bool UpdateRequired { get; set; }

    }
}
