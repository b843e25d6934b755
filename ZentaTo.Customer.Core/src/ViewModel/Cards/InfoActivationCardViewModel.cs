/*
 * Prepares the texts that explain card activation, filling in the charge amount from the currency
 * symbol, ISO code and card charge held in Settings.
 */
#region

using System;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.Helpers;

#endregion

namespace ZentaTo.Customer.Core.ViewModel.Cards
{
    public class InfoActivationCardViewModel : BaseViewModel
    {
        private string _transactionAmountString;
        private string _amountString;

        public string ForActivateCardString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.ForActivateCard).ToUpper();

        public string ActivateCardWithCodeString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.ActivateCardWithCode);

        public string ActivationCodeArrivalString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.ActivationCodeArrival);

        public string ExampleAccountString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.ExampleAccount);

        public string TransactionAmountString
        {
            get => _transactionAmountString;
            set => SetProperty(ref _transactionAmountString, value);
        }
        public string AmountString
        {
            get => _amountString;
            set => SetProperty(ref _amountString, value);
        }

        public override void Prepare()
        {
            // The resource's placeholders receive, in order, the symbol, the formatted charge, the
            // ISO code, and opening and closing bold tags.
            TransactionAmountString = string.Format(ActivationCodeArrivalString, Settings.Symbol, Settings.CardCharge.FormatForDecimal(), Settings.IsoCode, "<b>", "</b>");
            // The symbol and the formatted charge are joined with no space between them.
            AmountString = Settings.Symbol + Settings.CardCharge.FormatForDecimal();
        }
    }
}
