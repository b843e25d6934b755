/*
 * Fills a voucher variant with merchant and terminal codes, a tip row and an optional
 * deferred-payment section, on top of the base voucher preparation. The code setters also raise
 * change notifications for their derived visibility flags, so a view re-reads them whenever a code
 * changes. RealPrepare sets BigTotal and may then overwrite it in the deferred branch. VoucherText
 * shortens the voucher resource text to its first two sentences.
 */
using System;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.ViewModel.Voucher
{
    public class VoucherNiViewModel : Abstract.BaseVoucherViewModel
    {
        private string _deferredDescription;
        private string _bigTotal;
        private string _interest;
        private string _merchantCode;
        private string _terminalCode;
        private bool _deferredVisibility;
        private bool _tipVisibility;

        public string NameText
        {
            get => Utilities.GetStringResource(Strings.Name).ToUpper();
        }

        public string GrandTotalText {
            get => Utilities.GetStringResource(Strings.Total).ToUpper();
        }

        public string TerminalText {
            get => Utilities.GetStringResource(Strings.Terminal).ToUpper();
        }

        public string CodeText {
            get => Utilities.GetStringResource(Strings.MerchantCode).ToUpper();
        }

        public string VoucherText {
            get => GetVoucherText();
        }

        public string CopyText
        {
            get => $"- {Utilities.GetStringResource(Strings.ClientCopy).ToUpper()} -";
        }
        /// <summary>
        /// These three setters assign the value and notify every time, without SetProperty's check
        /// for an unchanged value.
        /// </summary>
        public string Interest {
            get => _interest;
            set
            {
                _interest = value;
                RaisePropertyChanged(() => Interest);
            }
        }
        public string BigTotal {
            get => _bigTotal;
            set
            {
                _bigTotal = value;
                RaisePropertyChanged(() => BigTotal);
            }
        }
        public string DeferredDescription {
            get => _deferredDescription;
            set
            {
                _deferredDescription = value;
                RaisePropertyChanged(() => DeferredDescription);
            }
        }
        /// <summary>
        /// MerchantCodeVisibility is computed from this value and has no setter, so it is notified
        /// here. Without this notice a bound view would keep showing its old visibility.
        /// </summary>
        public string MerchantCode {
            get => _merchantCode;
            set
            {
                SetProperty(ref _merchantCode, value);
                RaisePropertyChanged(() => MerchantCodeVisibility);
            }
        }
        public string TerminalCode {
            get => _terminalCode;
            set
            {
                SetProperty(ref _terminalCode, value);
                RaisePropertyChanged(() => TerminalCodeVisibility);
            }
        }
        public bool MerchantCodeVisibility {
            get => !string.IsNullOrEmpty(MerchantCode);
        }

        public bool TerminalCodeVisibility {
            get => !string.IsNullOrEmpty(TerminalCode);
        }

        public bool DeferredVisibility {
            get => _deferredVisibility;
            set  => SetProperty(ref _deferredVisibility, value);          
        }

        public bool TipVisibility {
            get => _tipVisibility;
            set=> SetProperty(ref _tipVisibility, value);         
        }


        protected override void RealPrepare(VoucherResultModel parameter)
        {
            // The base preparation runs first, so Tip is read below only after it.
            base.RealPrepare(parameter);

            var data = parameter;
            Autorization = data.Authorization;
            MerchantCode = data.MerchantCode;
            TerminalCode = data.TerminalCode;
 
            // This first value has no space between symbol and total. The deferred branch below
            // replaces it with a spaced form.
            BigTotal = data.Symbol + data.Total;

            // The tip row shows only when Tip parses to a value above zero. "0.00" hides it, while
            // "1.00" shows it.
            TipVisibility = Tip.ToDecimal() > 0;

            if (!string.IsNullOrEmpty(data.DeferredDescription))
            {
                DeferredVisibility = true;
                DeferredDescription = data.DeferredDescription;

                // This is an exact string match: only "0.00" keeps the plain total as the grand
                // total.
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

        /// <summary>
        /// The resource must contain at least one period. "A. B. C." splits into "A", " B", " C"
        /// and "", which gives "A. B.".
        /// </summary>
        private string GetVoucherText() {
            var splited = Utilities.GetStringResource(Strings.VoucherText).ToUpper().Split('.');
            return $"{splited[0]}.{splited[1]}.";
        }
    }
}
