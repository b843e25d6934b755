/*
 * Wraps a TransactionVoucherResultVm by copying its fields into a subclass instance that adds an
 * Annul flag and a formatted Disc string for the discount.
 */
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Shared.Vm;

namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class VoucherResultModel:TransactionVoucherResultVm
    {
        /// <summary>
        /// Each voucher field is copied by hand, so a field added to the base class stays unset
        /// here until it is added to this list. Annul keeps its default of false, and a null
        /// baseObj throws on the first read.
        /// </summary>
        public VoucherResultModel(TransactionVoucherResultVm baseObj)
        {
            CompanyName = baseObj.CompanyName;
            CompanyCode = baseObj.CompanyCode;
            Address = baseObj.Address;
            Date = baseObj.Date;
            Time = baseObj.Time;
            Authorization = baseObj.Authorization;
            CardBrand = baseObj.CardBrand;
            Pan = baseObj.Pan;
            MerchantCode = baseObj.MerchantCode;
            TerminalCode = baseObj.TerminalCode;
            Ref = baseObj.Ref;
            Tip = baseObj.Tip;
            Base0 = baseObj.Base0;
            Iva = baseObj.Iva;
            Subtotal = baseObj.Subtotal;
            Total = baseObj.Total;
            Customer = baseObj.Customer;
            IvaPercentage = baseObj.IvaPercentage;
            Iso = baseObj.Iso;
            Symbol = baseObj.Symbol;
            Currency = baseObj.Currency;
            TotalWithInterest = baseObj.TotalWithInterest;
            Service = baseObj.Service;
            Taxes = baseObj.Taxes;
            DeferredDescription = baseObj.DeferredDescription;
            Base12 = baseObj.Base12;
            Phone = baseObj.Phone;
            TransactionId = baseObj.TransactionId;
            Interest = baseObj.Interest;
            // Disc gets a minus sign and the symbol only when the discount is non-zero: with
            // Discount 2.5 and Symbol $ it is -$ followed by the formatted 2.5, while a zero
            // discount gives the formatted zero alone.
            var d = baseObj.Discount.ToString().FormatForDecimal();
            Disc = baseObj.Discount != 0 ? "-" + baseObj.Symbol + d : d;
            City = baseObj.City;
            Reference = baseObj.Reference;
        }
        public bool Annul { get; set; }
        public string Disc { get; set; }
    }
}
