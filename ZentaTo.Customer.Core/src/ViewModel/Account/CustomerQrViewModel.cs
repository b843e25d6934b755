/*
 * Backs a customer QR screen whose label properties look up localized text on each read, and whose
 * commands share a payment link or a referral link. On iOS each appearance, and on Android view
 * creation, starts CheckPaymentLinkAction, which shows the payment-link option only for wallet
 * users with a stored link, fetching one first when none is stored. The referral command asks
 * ReferredData for a campaign and navigates to ReferralViewModel with it, or on the failure
 * callback shares the app link to every network. Both sharing paths end in SharedLink, which
 * fetches the link, logs a Firebase event and passes it to the device share service.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Referral;
using ZentaTo.Customer.Vm;
using ZentaTo.Resources.CatCustomerV3;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZentaTo.Customer.Core.ViewModel.Account
{
    public class CustomerQrViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Like the other label getters, this looks up the resource on every read and caches
        /// nothing; this one and two others are upper-cased.
        /// </summary>
        public string MyQRString
        {
            get
            {
                return Utilities.GetStringResource(Strings.MyQrCode).ToUpper();

            }
        }
        public string ReferText
        {
            get
            {
                return Utilities.GetStringResource(Strings.ReferFriend);

            }
        }
        public string DownloadText
        {
            get
            {
                return Utilities.GetStringResource(Resources.Common.Strings.Download);

            }
        }

        public string SharePaymentLinkString
        {
            get
            {
                return Utilities.GetStringResource(Strings.SharePaymentLink);
            }
        }
        public string ShowQrToTransfer
        {
            get
            {
                return Utilities.GetStringResource(Strings.ShowQrToTransfer).ToUpper();
            }
        }
        public string AccountSettingString
        {
            get
            {
                return Utilities.GetStringResource(Resources.Common.Strings.AccountSetting).ToUpper();
            }
        }

        /// <summary>
        /// Read straight from Settings with no notification of its own, so a changed setting
        /// reaches the view only when the binding reads it again.
        /// </summary>
        public bool ReferrerVisibility
        {
            get
            {
                return Settings.ReferredEnabled;
            }
        }

        private bool _sharedPaymentLinkVisibility;
        /// <summary>
        /// Within this class only CheckPaymentLinkAction writes it; SetProperty notifies the view
        /// when the value changes.
        /// </summary>
        public bool SharedPaymentLinkVisibility
        {
            get => _sharedPaymentLinkVisibility;
            set => SetProperty(ref _sharedPaymentLinkVisibility, value);
        }
        #endregion
        #region Commands
        /// <summary>
        /// Each command getter builds a new command instance on every read.
        /// </summary>
        public IMvxAsyncCommand EnvironmentCommand
        {
            get
            {
                return new MvxAsyncCommand(() => GeneralHelper.EnvironmmentUrl());
            }
        }

        public IMvxAsyncCommand SharedPaymentLinkCommand
        {
            get
            {
                return new MvxAsyncCommand(SharedPaymentLinkAction);
            }
        }
        public IMvxAsyncCommand CheckPaymentLinkCommand
        {
            get
            {
                return new MvxAsyncCommand(CheckPaymentLinkAction);
            }
        }
        public IMvxAsyncCommand CheckReferralCampaignCommand
        {
            get
            {
                return new MvxAsyncCommand(CheckReferralCampaign);
            }
        }

        public IMvxAsyncCommand<SocialNetwork> ShareAppLinkCommand
        {
            get
            {
                return new MvxAsyncCommand<SocialNetwork>(ShareLinkAction);
            }
        }
        #endregion
        #region Actions

        /// <summary>
        /// Shares the payment link rather than the referrer link, to all networks, logged under the
        /// payment event key.
        /// </summary>
        private async Task SharedPaymentLinkAction()
        {
            await SharedLink(SocialNetwork.All, false);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            var device = Mvx.IoCProvider.Resolve<IDeviceServices>();
            var currentPlatform = device.CurrentPlatform();
            // Execute starts the async check without awaiting it, so ViewAppeared returns before
            // the link is known.
            if (currentPlatform == DeviceTypeEnum.iOS)
            {
                Utilities.SendFirebaseEvent("navigate_customer_qr", null);
                CheckPaymentLinkCommand.Execute();
            }
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            var device = Mvx.IoCProvider.Resolve<IDeviceServices>();
            var currentPlatform = device.CurrentPlatform();
            if (currentPlatform == DeviceTypeEnum.Droid)
            {
                CheckPaymentLinkCommand.Execute();
            }
        }

        public async Task CheckPaymentLinkAction()
        {
            if (!Settings.Wallet)
            {
                SharedPaymentLinkVisibility = false;
                return;
            }

            // The fetch is skipped when a link is already stored, so it runs at most once per
            // empty setting.
            if (Settings.LinkForPayment == String.Empty)
            {
                await GeneralHelper.GetSharedPaymentLinkAsync(this, null);
            }
            // Visibility comes from the stored setting after the fetch; the fetch's own return
            // value is discarded here.
            SharedPaymentLinkVisibility = Settings.LinkForPayment != String.Empty;
        }

        public async Task CheckReferralCampaign()
        {
            // The success callback navigates with the campaign data; the failure callback ignores
            // its argument and shares the app link instead.
            await ExecuteCommandAsyncShort(
                () => ReferredData.ReferralCampaign(),
                async (RefCampaignResultVm data) =>
                {
                    await NavigationService.Navigate<ReferralViewModel, RefCampaignResultVm>(data);
                },
                (resul) =>
                {
                    //No existe flujo de referidos o no existe una campaña válida... usuario directo no pertenece a ninguna campaña
                    ShareAppLinkCommand.Execute(SocialNetwork.All);
                }
                , true);
        }

        private async Task ShareLinkAction(SocialNetwork app)
        {
            await SharedLink(app);
        }

        /// <summary>
        /// isReferd defaults to true, so ShareLinkAction always shares the referrer link.
        /// </summary>
        private async Task SharedLink(SocialNetwork app, bool isReferd = true)
        {
            string linkToShare;
            string FirebaseKey;

            if (isReferd)
            {
                linkToShare = await GeneralHelper.GetReferrerLinkAsync(this, null);
                FirebaseKey = "refer_friend";
            }
            else
            {
                linkToShare = await GeneralHelper.GetSharedPaymentLinkAsync(this, null);
                FirebaseKey = "payment_share_link";
            }
            // A link failing IsNotNullOrEmpty is neither logged nor shared.
            if (linkToShare.IsNotNullOrEmpty())
            {
                string link = linkToShare;
                try
                {
                    link = linkToShare.Substring(linkToShare.IndexOf("http"));
                }
                catch { }

                Utilities.SendFirebaseEvent(FirebaseKey, new Dictionary<string, object>
                {
                    { "link", link}
                });
                var device = Mvx.IoCProvider.Resolve<IDeviceServices>();
                // The share sheet receives the untrimmed linkToShare, including any text before
                // "http".
                device.ShareLink(linkToShare, app);
            }
        }
        #endregion
    }
}
