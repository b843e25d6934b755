/*
 * Holds the app version and the app features as plain strings.
 */
namespace ZentaTo.Customer.Core.Model.Sync
{
    public class UpdateConfigBase
    {
        public string AppVersion { get; set; }
        public string AppFeatures { get; set; }

    }
}
