/*
 * Opens the referral screen on demand. A signed-out user is sent to the login screen with Screen
 * set to 1 instead. Otherwise the campaign is fetched on a thread-pool task while a loading dialog
 * shows, and the task's final state picks the outcome. Cancellation, a fault or a result with
 * errors shows an alert and goes to the main menu. A null result does nothing, and any other
 * result opens ReferralViewModel with it.
 */
using Acr.UserDialogs;
using Mvx = MvvmCross.Mvx;
using MvvmCross.Navigation;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.ViewModel.Abstract.MainMenu;
using ZentaTo.Customer.Core.ViewModel.Auth;
using ZentaTo.Customer.Core.ViewModel.Referral;
using ZentaTo.Customer.Vm;
using ZentaTo.Resources.Common;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ZentaTo.Customer.Core.Helpers
{
    public static class NavigationHelper
    {
        /// <summary>
        /// Resolved from the IoC container on every access rather than held in a field.
        /// </summary>
        private static IMvxNavigationService NavigationService => Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        public static async Task NavigateToReferrerAsync()
        {
            if (!Settings.IsAuthenticated())
            {
                var user = new UserModel { Screen = 1 };
                await NavigationService.Navigate<LoginViewModel, UserModel>(user);
                return;
            }

            var campaignTask = Task.Run(() => ReferredData.ReferralCampaign());
            ServiceResult<RefCampaignResultVm> campaign = null;

            var dialog = Mvx.IoCProvider.Resolve<IUserDialogs>();
            var utilities = Mvx.IoCProvider.Resolve<IUtilServices>();

            dialog.ShowLoading();
            try
            {
                // Awaiting a canceled or faulted task throws here. The catch only hides the
                // dialog, so the status checks below can still choose the right alert.
                campaign = await campaignTask;
            }
            catch (Exception)
            {
                dialog.HideLoading();
            }

            // Canceled and faulted are tested before IsCompleted, because IsCompleted is also true
            // for those two states.
            if (campaignTask.IsCanceled)
            {
                dialog.HideLoading();
                try
                {
                    // Alert is not awaited, so the main menu opens while the message is still
                    // showing. The faulted branch below waits for OK before it navigates.
                    dialog.Alert(new AlertConfig
                    {
                        Message = utilities.GetStringResource(Strings.AbortedRequest),
                        OkText = utilities.GetStringResource(Strings.Accept)
                    });
                    NavigateToSplash();
                }
                catch (Exception exception)
                {
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(exception,
                         "Error showing alert");
                }
            }
            else if (campaignTask.IsFaulted)
            {
                dialog.HideLoading();
                try
                {
                    await dialog.AlertAsync(new AlertConfig
                    {
                        Message = utilities.GetStringResource(Strings.IncompleteRequest),
                        OkText = utilities.GetStringResource(Strings.Accept)
                    });
                    NavigateToSplash();
                }
                catch (Exception ex)
                {
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex,
                        "Error showing alert");
                }
            }
            else if (campaignTask.IsCompleted)
            {
                dialog.HideLoading();
                // A completed task with a null result closes the dialog and leaves the user where
                // they are, with no message.
                if (campaign is null)
                {
                    return;
                }

                if (campaign.HasErrors)
                {
                    await dialog.AlertAsync(new AlertConfig
                    {
                        Message = campaign.Errors.FirstOrDefault(),
                        OkText = utilities.GetStringResource(Strings.Accept)
                    });
                    NavigateToSplash();
                    return;
                }

                if (campaign.Result != null)
                    await NavigationService.Navigate<ReferralViewModel, RefCampaignResultVm>(campaign.Result);
            }
        }

        private static void NavigateToSplash()
        {
            // The task from Navigate is not awaited, so callers carry on before the main menu has
            // opened.
            NavigationService.Navigate<MainMenuViewModel>();
        }
    }
}
