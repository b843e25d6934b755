/*
 * Shows a payment link and its QR code for an amount taken from a TransferLinkModel. RealPrepare
 * copies the link, QR link and formatted amount, and resolves the currency name and symbol from
 * the local Realm store. The share command sends a localized text with the client name and link to
 * the device share service. The QR command hands the QR link, amount and a charge message to a
 * download dialog, formatted differently on Android than elsewhere. While the view is alive, a
 * CloseSubViewMessenger makes it run its back command.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Referral;
using ZentaTo.Resources.CatCustomerV3;
using System.Windows.Input;

namespace ZentaTo.Customer.Core.ViewModel.Transactions
{
    public class TransferLinkQrViewModel : BaseViewModel<TransferLinkModel>
    {
        string _amount;
        public string Amount
        {
            get { return _amount; }
            set { SetProperty(ref _amount, value); }
        }

        string _currency;
        public string Currency
        {
            get { return _currency; }
            set { SetProperty(ref _currency, value); }
        }

        string _link;
        public string Link
        {
            get { return _link; }
            set { SetProperty(ref _link, value); }
        }

        string _qrlink;
        public string QrLink
        {
            get { return _qrlink; }
            set { SetProperty(ref _qrlink, value); }
        }

        public string AmountToChargeString
        {
            get
            {
                return ZentaTo.Customer.Core.Utilities.GetStringResource(Strings.ChargeAmount);
            }
        }

        public string CopyLinkAndSendString
        {
            get
            {
                return ZentaTo.Customer.Core.Utilities.GetStringResource(Strings.CopyLinkAndSend);
            }
        }

        public string ShareLinkString
        {
            get
            {
                return ZentaTo.Customer.Core.Utilities.GetStringResource(Strings.ShareLink);
            }
        }

        public string DownloadQrString
        {
            get
            {
                return ZentaTo.Customer.Core.Utilities.GetStringResource(Strings.DownloadQr);
            }
        }

        public string CopyLinkString
        {
            get
            {
                return ZentaTo.Customer.Core.Utilities.GetStringResource(Strings.CopiedLink);
            }
        }

        public string BackString
        {
            get
            {
                return ZentaTo.Customer.Core.Utilities.GetStringResource(Strings.Return);
            }
        }

        public string AmountChargeString
        {
            get
            {
                return ZentaTo.Customer.Core.Utilities.GetStringResource(Strings.AmountCharge);
            }
        }

        public string ShowAndChargeString
        {
            get
            {
                return ZentaTo.Customer.Core.Utilities.GetStringResource(Strings.ShowAndCharge);
            }
        }

        /// <summary>
        /// Looks up the currency by CurrencyId in the local Realm database to get its name and
        /// symbol. If the currency is not stored, Find returns null, and the default symbol is
        /// kept.
        /// </summary>
        protected override void RealPrepare(TransferLinkModel parameter)
        {
            // The amount is stored already formatted; QrAction later reuses this formatted string,
            // not the raw value.
            Amount = parameter.Amount.FormatForDecimal();

            RealmDatabaseServices.Instance.Execute((realm) =>
            {
                var Curr = realm.Find<CurrencyDbRealm>(parameter.CurrencyId);

                if (Curr != null)
                {
                    Currency = Curr.Name;
                    _symbol = Curr.Symbol;
                }
            });

            Link = parameter.Link;

            QrLink = parameter.LinkQr;
        }

        /// <summary>
        /// The null check keeps a repeated ViewCreated from subscribing twice to close messages.
        /// </summary>
        MvxSubscriptionToken _tokenCloseSubView;
        public override void ViewCreated()
        {
            base.ViewCreated();
            if (_tokenCloseSubView == null)
                _tokenCloseSubView = Messenger.Subscribe<CloseSubViewMessenger>(this.OnCloseView);
        }

        /// <summary>
        /// The base teardown runs before the subscription is disposed; clearing the token lets a
        /// later ViewCreated subscribe again.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            _tokenCloseSubView?.Dispose();
            _tokenCloseSubView = null;
        }

        /// <summary>
        /// Runs the back command through ICommand with a null parameter, closing this view when
        /// another part of the app asks subviews to close.
        /// </summary>
        private void OnCloseView(CloseSubViewMessenger w)
        {
            ((ICommand)BackCommand).Execute(null);
        }

        public IMvxCommand ShareLinkCommand
        {
            get
            {
                return new MvxCommand(ShareLinkAction);
            }
        }

        public IMvxCommand QrCommand
        {
            get
            {
                return new MvxCommand(QrAction);
            }
        }

        /// <summary>
        /// Fills the localized template with the client name as the first argument and the link as
        /// the second, then offers it to all social networks.
        /// </summary>
        private void ShareLinkAction()
        {
            string body = string.Format(Utilities.GetStringResource(Strings.ShareLinkTransferText), Settings.ClientName, Link);

            Mvx.IoCProvider.Resolve<IDeviceServices>().ShareLink(body, SocialNetwork.All);
        }

        /// <summary>
        /// On Android the message is HTML: a bold tag opens before the symbol and closes after the
        /// amount, and line breaks become br tags. The amount is passed with dots replaced by
        /// dashes, so 12.50 becomes 12-50. Other platforms get the raw template plus the symbol as
        /// a separate argument.
        /// </summary>
        private void QrAction()
        {
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
            {
                var message = string.Format(ShowAndChargeString, "<b>" + _symbol, Amount + "</b>").Replace("\n", "<br/>");

                UserDialogs.QrDownload(QrLink, Amount.Replace(".","-"), message);
            }
            else
            {
                UserDialogs.QrDownload(QrLink, Amount, ShowAndChargeString, _symbol);
            }
        }

        /// <summary>
        /// Fallback currency symbol; RealPrepare replaces it only when the currency is found in
        /// Realm.
        /// </summary>
        string _symbol = "$";
    }
}
