/*
 * Serves as the common voucher layout that several country variants inherit and adjust. The label
 * properties combine resource strings or fixed texts with colons or dashes. The virtual ones can
 * be replaced by subclasses. Commerce and Terminal notify their computed visibility flags whenever
 * they are set. RealPrepare runs the base voucher preparation and then copies the payment result
 * into the display fields. Subclasses call it first and then overwrite selected fields, such as
 * Base, Info or TipVisibility.
 */
using System;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.ViewModel.Voucher
{
    public class VoucherSaViewModel : Abstract.BaseVoucherViewModel
    {

        private string _commerce;

        private string _terminal;

        private string _base;

        private string _purchase;

        private string _info;

        private bool _tipVisibility;
        public string NameText
        {
            get => Utilities.GetStringResource(Strings.Name).ToUpper();
        }



        public override String AuthorizationText
        {
            get => "AUT:";
        }

        public virtual String BankText
        {
            get => "Entidad Solaris".ToUpper();
        }

        public virtual String SloganText
        {
            get => "Mas de lo que esperas".ToUpper();
        }
        public String CommerceText
        {
            get => Utilities.GetStringResource(Strings.Commerce).ToUpper() + " ID:";
        }
        public String TerminalText
        {
            get => Utilities.GetStringResource(Strings.Terminal).ToUpper() + " ID:";
        }
        public String ReferenceText
        {
            get => Utilities.GetStringResource(Strings.Reference).ToUpper() + ":";
        }
        public virtual String BaseText
        {
            // This takes only the first word of the rate resource and adds a colon.
            get => Utilities.GetStringResource(Strings.VoucherRate0).Split(' ')[0] + ":";
        }
        public override String TipText
        {
            get => Utilities.GetStringResource(Strings.Tip) + ":";
        }
        public virtual String PurchaseText
        {
            get => Utilities.GetStringResource(Strings.Purchase) + ":";
        }

        public virtual String CopyText
        {
            get => "- " + Utilities.GetStringResource(Strings.ClientCopy).ToUpper() + " -";
        }

        public String MerchantCodeText
        {
            get => Utilities.GetStringResource(Strings.MerchantCode).ToUpper() + ":";
        }

        public virtual String TaxText
        {
            get => Utilities.GetStringResource(Strings.Tax);
        }

        public override String SubtotalText
        {
            get => Utilities.GetStringResource(Strings.Subtotal);
        }

        public string Commerce
        {
            get => _commerce;
            set
            {
                // CommerceVisibility has no setter of its own, so its change is raised here after
                // the value is stored.
                SetProperty(ref _commerce, value);
                RaisePropertyChanged(() => CommerceVisibility);
            }
        }

        public string Terminal
        {
            get => _terminal;
            set
            {
                SetProperty(ref _terminal, value);
                RaisePropertyChanged(() => TerminalVisibility);
            }
        }

        public bool CommerceVisibility
        {
            get => !string.IsNullOrEmpty(Commerce);
        }

        public bool TerminalVisibility
        {
            get => !string.IsNullOrEmpty(Terminal);
        }

        public string Base
        {
            get => _base;
            set => SetProperty(ref _base, value);
        }

        public string Purchase
        {
            get => _purchase;
            set => SetProperty(ref _purchase, value);
        }

        public string Info
        {
            get => _info;
            set => SetProperty(ref _info, value);
        }

        public bool TipVisibility
        {
            get => _tipVisibility;
            set => SetProperty(ref _tipVisibility, value);
        }

        protected override void RealPrepare(VoucherResultModel parameter)
        {
            base.RealPrepare(parameter);

            var data = parameter;
            // The date and time are joined with a single space into one field.
            Date = data.Date + " " + data.Time;
            Pan = data.Pan;
            Commerce = data.MerchantCode;
            Terminal = data.TerminalCode;
            Reference = data.Ref;
            // Base starts as the subtotal. A subclass may replace it after this method returns.
            Base = data.Subtotal;
            Tip = data.Tip;
            Purchase = data.Total;
            Customer = data.Customer;
            // The tip row is hidden only for the exact string "0.00".
            TipVisibility = data.Tip != "0.00";

            var annulStore = Utilities.GetStringResource(Strings.AnnulmentStore).ToUpper();

            // Annulled payments show the upper-cased annulment text, and all others show the short
            // voucher text.
            Info = data.Annul ? annulStore : Utilities.GetStringResource(Strings.VoucherShortText).ToUpper();
        }
    }
}
