/*
 * Shows a referral campaign and lets the user open its terms or share a referral link. RealPrepare
 * splits the campaign amount into integer and decimal display strings, takes the currency symbol
 * from the local Realm currency table, and keeps the terms URL and message for the commands.
 * ViewTerms opens the terms in the browser. ShareLinkAction builds a link from the stored message
 * and hands it to the device share service for the chosen network.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.WebBrowser;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Vm;
using Resources_CatCustV3 = ZentaTo.Resources.CatCustomerV3;

namespace ZentaTo.Customer.Core.ViewModel.Referral
{
    public class ReferralViewModel : BaseViewModel<RefCampaignResultVm>
    {
        private string _amountInt;
        private string _amountDec;
        private string _symbol;
        private string _currency;
        private string _termsUrl;
        private string _message;

        public string ReferAndWinText => Utilities.GetStringResource(Resources_CatCustV3.Strings.ReferAndWin);
        public string ShareToFriendWinText => Utilities.GetStringResource(Resources_CatCustV3.Strings.ShareToFriendWin);
        public string ApplyTermsText => Utilities.GetStringResource(Resources_CatCustV3.Strings.ApplyTerms);
        public string InviteNowText => Utilities.GetStringResource(Resources_CatCustV3.Strings.InviteNow);

        public string AmountInt
        {
            get => _amountInt;
            set => SetProperty(ref _amountInt, value);
        }

        public string AmountDec
        {
            get => _amountDec;
            set => SetProperty(ref _amountDec, value);
        }

        public string Symbol
        {
            get => _symbol;
            set => SetProperty(ref _symbol, value);
        }

        public string Currency
        {
            get => _currency;
            set => SetProperty(ref _currency, value);
        }

        /// <summary>
        /// A new command is built on each read of these properties.
        /// </summary>
        public IMvxCommand ViewTermsCommands => new MvxCommand(ViewTerms);

        public IMvxAsyncCommand<SocialNetwork> ShareAppLinkCommand => new MvxAsyncCommand<SocialNetwork>(ShareLinkAction);

        protected override void RealPrepare(RefCampaignResultVm parameter)
        {
            decimal amount = parameter.Amount;
            // Traces: 12.5 gives "0.5", whose first character is dropped to give ".5" (a
            // comma-culture "0,5" also ends as ".5"), with integer part "12". For 12, the fraction
            // "0" is replaced by ".00". The int cast throws OverflowException for amounts outside
            // the int range.
            string decimalPart = (amount - Math.Truncate(amount)).ToString();
            string integerPart = ((int)decimal.Truncate(amount)).ToString();

            decimalPart = decimalPart != "0" ?
                decimalPart.Remove(0, 1).Replace(",", ".") :
                ".00";

            AmountInt = integerPart;
            AmountDec = decimalPart;
            Currency = parameter.Currency;

            RealmDatabaseServices.Instance.Execute(realm =>
            {
                CurrencyDbRealm currencyFound = realm.All<CurrencyDbRealm>().Where(x => x.Name == parameter.Currency).FirstOrDefault();
                // When no currency name matches, Symbol keeps its previous value.
                if (currencyFound != null)
                {
                    Symbol = currencyFound.Symbol;
                }
            });

            _termsUrl = parameter.TermsUrl;
            _message = parameter.Message;
        }

        private void ViewTerms()
        {
            if (string.IsNullOrEmpty(_termsUrl))
                return;

            string url = _termsUrl.Contains("http") ? _termsUrl : "http://" + _termsUrl;
            Mvx.IoCProvider.Resolve<IMvxWebBrowserTask>().ShowWebPage(url);
        }

        private async Task ShareLinkAction(SocialNetwork app)
        {
            var link = await GeneralHelper.GetReferrerLinkAsync(this, _message);

            // Nothing is shared when the helper returns no link.
            if (link.IsNotNullOrEmpty())
            {
                Mvx.IoCProvider.Resolve<IDeviceServices>().ShareLink(link, app);
            }
        }
    }
}
