/*
 * Fills the fields of a payment voucher, its upper-cased labels and its amounts. Each amount is
 * shown as the currency symbol, a space and the value. RealPrepare adds up the individual tax
 * amounts before the base preparation runs. After that it sets the amount strings, and it fills
 * the deferred-payment section only when the result has a deferred description. The bindable
 * properties go through SetProperty, so a view is notified only when a value actually changes.
 */
using System;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.ViewModel.Voucher
{
    public class VoucherEcViewModel : Abstract.BaseVoucherViewModel
    {
        /// <summary>
        /// The backing fields hold display-ready strings that already include the currency symbol,
        /// plus one visibility flag for the deferred section.
        /// </summary>
        private string _rate;
        private string _base12;
        private string _tax;
        private string _base0;
        private string _services;
        private string _iva;
        private string _deferredDescription;
        private string _bigTotal;
        private string _interest;
        private bool _deferredVisibility;

        public string RatWithoutTaxText => Utilities.GetStringResource(Strings.VoucherRate0).ToUpper();

        /// <summary>
        /// This label is set only in RealPrepare, once the tax percentage is known, and its setter
        /// does not raise a change notification.
        /// </summary>
        public string RateWithTaxText { get; private set; }

        public String IVAText
        {
            get => Utilities.GetStringResource(Strings.VAT).ToUpper();
        }
        public String TaxText
        {
            get => Utilities.GetStringResource(Strings.Tax).ToUpper();
        }
        public String ServiceText
        {
            get => Utilities.GetStringResource(Strings.Services).ToUpper();
        }
        public String TotalText
        {
            get => Utilities.GetStringResource(Strings.Total).ToUpper();
        }
        public String VrTotalText
        {
            get => Utilities.GetStringResource(Strings.GrandTotal).ToUpper();
        }
        public String NameText
        {
            get => Utilities.GetStringResource(Strings.Name).ToUpper();
        }
        public String InterestText
        {
            get => Utilities.GetStringResource(Strings.Interests).ToUpper();
        }
        public String GrandTotalText
        {
            get => Utilities.GetStringResource(Strings.GrandTotal).ToUpper();
        }
        public String InfoText
        {
            get => Utilities.GetStringResource(Strings.VoucherText).ToUpper();
        }
        public String DescriptionText
        {
            get => Utilities.GetStringResource(Strings.Description).ToUpper();
        }
        public String CopyText
        {
            // This label passes a literal text to the resource lookup instead of a named resource
            // key.
            get => Utilities.GetStringResource("--Original--").ToUpper();
        }

        public string Interest
        {
            get => _interest;
            set
            {
                SetProperty(ref _interest, value);
            }
        }

        public string BigTotal
        {
            get => _bigTotal;
            set
            {
                SetProperty(ref _bigTotal, value);
            }
        }

        public string Base12
        {
            get => _base12;
            set
            {
                SetProperty(ref _base12, value);
            }
        }
        public string Base0
        {
            get => _base0;
            set
            {
                SetProperty(ref _base0, value);
            }
        }
        public string Iva
        {
            get => _iva;
            set
            {
                SetProperty(ref _iva, value);
            }
        }
        public string DeferredDescription
        {
            get => _deferredDescription;
            set
            {
                SetProperty(ref _deferredDescription, value);
            }
        }
        public string Tax
        {
            get => _tax;
            set
            {
                SetProperty(ref _tax, value);
            }
        }
        public string Services
        {
            get => _services;
            set
            {
                SetProperty(ref _services, value);
            }
        }
        public string Rate
        {
            get => _rate;
            set
            {
                SetProperty(ref _rate, value);
            }
        }

        public bool DeferredVisibility
        {
            get => _deferredVisibility;
            set
            {
                SetProperty(ref _deferredVisibility, value);
            }
        }

        protected override void RealPrepare(VoucherResultModel parameter)
        {

            // The percentage is inserted into the rate label's format string. With 12, for
            // example, the label becomes the resource text containing 12, upper-cased.
            var ivaPercentage = parameter.IvaPercentage;
            RateWithTaxText = string.Format(Utilities.GetStringResource(Strings.VoucherRatePercent), ivaPercentage).ToUpper();

            decimal totalTax = 0;

            // When Taxes is null the total stays 0, and Rate then shows the symbol followed by the
            // formatted zero. Amounts of "1.50" and "2.25" add up to 3.75.
            if (parameter.Taxes != null)
            {
                parameter.Taxes.ForEach(x =>
                {
                    var amount = x.Amount.ToDecimal();
                    totalTax += amount;
                });
            }

            base.RealPrepare(parameter);

            var data = parameter;

            // The values come straight from the result and are not formatted again. Only Rate goes
            // through FormatForDecimal, because it is computed here.
            Base12 = $"{data.Symbol} {data.Base12}";
            Base0 = $"{data.Symbol} {data.Base0}";
            Subtotal = $"{data.Symbol} {data.Subtotal}";
            Iva = $"{data.Symbol} {data.Iva}";
            Services = $"{data.Symbol} {data.Service}";
            // Tax shows the same value as Iva, not the summed tax amounts, which appear in Rate.
            Tax = $"{data.Symbol} {data.Iva}";
            Rate = $"{data.Symbol} {totalTax.ToString().FormatForDecimal()}";

            // When there is no deferred description, DeferredVisibility stays false and Interest
            // and BigTotal are not assigned here.
            if (!string.IsNullOrEmpty(data.DeferredDescription))
            {
                DeferredVisibility = true;
                DeferredDescription = data.DeferredDescription;
                Interest = $"{data.Symbol} {data.Interest}";

                // This is an exact string comparison. Only "0.00" falls back to Total, so a value
                // such as "0" or "0.0" would be shown as the grand total.
                if (data.TotalWithInterest == "0.00")
                {
                    BigTotal = $"{data.Symbol} {data.Total}";
                }
                else
                {
                    BigTotal = $"{data.Symbol} {data.TotalWithInterest}";
                }
            }
        }
    }
}
