/*
 * Backs the update prompt. Every property is computed from Settings on each read, and
 * Settings.IsRequiredUpdate switches the texts and buttons. Yes calls Utilities.NavigateMarket. No
 * continues into GeneralHelper.FirstNavigation, the same path AppStart takes when no update is
 * due.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.ViewModel
{
    public class UpdateViewModel : BaseViewModel
    {
        public string Message
        {
            get
            {
                return Settings.IsRequiredUpdate ? Utilities.GetStringResource(Strings.UpdateAvailableRequired) : Utilities.GetStringResource(Strings.UpdateAvailableNoRequired);
            }
        }

        public string Features
        {
            get
            {
                return Settings.UpdateMessage;
            }
        }

        public string ButtonText
        {
            get
            {
                return Settings.IsRequiredUpdate ? Utilities.GetStringResource(Strings.Update) : Utilities.GetStringResource(Strings.Yes);
            }
        }

        /// <summary>
        /// Hidden when the update is required, so NoCommand's path onward is not offered then.
        /// </summary>
        public bool NoButtonVisibility
        {
            get
            {
                return !Settings.IsRequiredUpdate;
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

        }


        /// <summary>
        /// Like NoCommand, each read creates a new command object.
        /// </summary>
        public IMvxCommand YesCommand
        {
            get
            {
                return new MvxCommand(YesAction);
            }
        }

        public IMvxAsyncCommand NoCommand
        {
            get
            {
                return new MvxAsyncCommand(NoAction);
            }
        }

        private void YesAction()
        {

            Utilities.NavigateMarket();
        }

        private async Task NoAction()
        {
            await GeneralHelper.FirstNavigation();
        }
    }
}
