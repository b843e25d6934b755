/*
 * Adjusts the base voucher layout for another variant, with fixed bank and slogan texts and a
 * client-copy label without dashes. After the base preparation, RealPrepare shows Base0 instead of
 * the subtotal and adds a separate tax and an annulment flag. It also always uses the short
 * voucher text as Info.
 */
using System;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.ViewModel.Voucher
{
    public class VoucherPaViewModel : VoucherSaViewModel
    {
        private string _tax;

        public override String BankText
        {
            get => "harbor trust".ToUpper();
        }
        public override String SloganText
        {
            get => "corporacion solaris".ToUpper();
        }
        public String AnnulmentText
        {
            get => Utilities.GetStringResource(Strings.AnnulmentStore);
        }
        public override String CopyText
        {
            get => Utilities.GetStringResource(Strings.ClientCopy).ToUpper();
        }

        public string Tax
        {
            get => _tax;
            set => SetProperty(ref _tax, value);
        }

        private bool _annulmentVisibility;

        public bool AnnulmentVisibility
        {
            get => _annulmentVisibility;
            set => SetProperty(ref _annulmentVisibility, value);
        }

        protected override void RealPrepare(VoucherResultModel parameter)
        {
            base.RealPrepare(parameter);

            var data = parameter;
            // This replaces the base's Subtotal-derived Base with the zero-rate base.
            Base = data.Base0;
            Tax = data.Iva;
            Subtotal = data.Subtotal;

            AnnulmentVisibility = parameter.Annul;


            // This overrides the base, which would show the annulment text for annulled payments.
            // Here annulment is shown only through AnnulmentVisibility.
            Info = Utilities.GetStringResource(Strings.VoucherShortText).ToUpper();
        }
    }
}
