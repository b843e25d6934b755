/*
 * Adjusts the base voucher layout, which it inherits in full, for one country. It overrides
 * several labels to drop their trailing colons and sets a fixed slogan. RealPrepare runs the base
 * preparation first and then overwrites some of its results. These are the subtotal, the tip
 * visibility and the info text, plus a separate tax, discount tax, city and annulment flag.
 */
using System;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.ViewModel.Voucher
{
    public class VoucherHnViewModel : VoucherSaViewModel
    {
        private string _tax;

        public override string SloganText {
            get => "Gracias por preferirnos";
        }

        public override String TaxText
        {
            get => Utilities.GetStringResource(Strings.Tax);
        }

        public override String SubtotalText
        {
            get => Utilities.GetStringResource(Strings.Subtotal);
        }

        public String AnnulmentText
        {
            get => Utilities.GetStringResource(Strings.AnnulmentStore);
        }
        public override String CopyText
        {
            get => Utilities.GetStringResource(Strings.ClientCopy).ToUpper();
        }

        public override String BaseText
        {
            // This keeps only the first word of the rate resource and, unlike the base label, adds
            // no colon.
            get => Utilities.GetStringResource(Strings.VoucherRate0).Split(' ')[0];
        }

        public override String TipText
        {
            get => Utilities.GetStringResource(Strings.Tip);
        }

        public override String PurchaseText
        {
            get => Utilities.GetStringResource(Strings.Purchase);
        }

        public String DiscTaxText
        {
            get => Utilities.GetStringResource("Desc Imp");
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

        private string _city;

        public string City
        {
            get => _city;
            set => SetProperty(ref _city, value);
        }

        private string _discTax;

        public string DiscTax
        {
            get => _discTax;
            set => SetProperty(ref _discTax, value);
        }

        private bool _discTaxVisibility;

        public bool DiscTaxVisibility
        {
            get => _discTaxVisibility;
            set => SetProperty(ref _discTaxVisibility, value);
        }

        protected override void RealPrepare(VoucherResultModel parameter)
        {
            // The base must run first, because the assignments below deliberately replace values
            // it sets.
            base.RealPrepare(parameter);

            var data = parameter;
            // The city is upper-cased for printing, so City must be present in the result.
            City = data.City.ToUpper();

            Tax = data.Iva;
            Subtotal = data.Subtotal;

            DiscTax = data.Disc;
            // The discount line is hidden only for the exact string "0.00".
            DiscTaxVisibility = data.Disc != "0.00";
            AnnulmentVisibility = parameter.Annul;


            // The tip line is always shown here, replacing the base rule that hides it when the
            // tip is "0.00".
            TipVisibility = true;

            // This fixed text replaces the base's annulment-dependent Info. Annulment is instead
            // signalled through AnnulmentVisibility.
            Info = "Autorizo al emisor de la tarjeta a pagar el total indicado en esta segun contrato que regula".ToUpper();
        }
    }
}
