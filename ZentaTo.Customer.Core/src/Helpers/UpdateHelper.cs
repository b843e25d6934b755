/*
 * Saves an update config into Settings: the required flag, plus a version and message. These come
 * from the required part of the config when an update is required, and from its top level
 * otherwise.
 */
using Acr.UserDialogs;
using MvvmCross;
using ZentaTo.Customer.Core.Model.Sync;
using ZentaTo.Customer.Core.Services;
using UpdateConfig = ZentaTo.Customer.Core.Model.Sync.UpdateConfig;

namespace ZentaTo.Customer.Core.Helpers
{
    public class UpdateHelper
    {
        private readonly IUtilServices _utils;
        private readonly IUserDialogs _dialogs;

        public UpdateHelper()
        {
            _utils = Mvx.IoCProvider.Resolve<IUtilServices>();
            _dialogs = Mvx.IoCProvider.Resolve<IUserDialogs>();
        }

        public void SaveUpdate(UpdateConfig update)
        {
            Settings.IsRequiredUpdate = update.UpdateRequired;
            // When UpdateRequired is true, update.Required must be non-null or this line throws,
            // after IsRequiredUpdate has already been saved.
            Settings.UpdateVersion = update.UpdateRequired ? update.Required.AppVersion : update.AppVersion;
            Settings.UpdateMessage = update.UpdateRequired ? update.Required.AppFeatures : update.AppFeatures;
        }
    }
}
