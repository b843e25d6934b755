/*
 * Defines the input and output of a voucher lookup: GetTransactionVoucherParamVm names a
 * transaction and a time zone, and TransactionVoucherResultVm returns establishment, card and
 * authorization fields, amounts, currency and region data, and a list of tax lines. Most amounts
 * are strings, while IvaPercentage is an int and Discount a nullable decimal. TaxResultCoreVm
 * extends a tax line with currency and symbol.
 */
using System;
using System.Collections.Generic;

namespace ZentaTo.Shared.Vm
{
    public class GetTransactionVoucherParamVm
    {
        public long TransactionId { get; set; }

        /// <summary>
        /// TimeZone is a bare int; this type fixes no unit or range for it.
        /// </summary>
        public int TimeZone { get; set; }
    }

    public class TransactionVoucherResultVm
    {
        /// <summary>
        /// TransactionId is a long, the same type as the request's TransactionId.
        /// </summary>
        public long TransactionId { get; set; }

        #region Campos Establecimiento

        public string CompanyName { get; set; }

        public string Address { get; set; }

        public string Phone { get; set; }

        public string CardBrand { get; set; }

        public string Pan { get; set; }

        public string Ref { get; set; }

        public string Reference { get; set; }

        /// <summary>
        /// Date and Time are separate strings rather than one DateTime, so no parsing or time zone
        /// shift happens in this type.
        /// </summary>
        public string Date { get; set; }

        public string Time { get; set; }

        public string Authorization { get; set; }

        #endregion

        /// <summary>
        /// Base12, Base0, Subtotal and the other amount fields are strings, so no sum among them is
        /// computed or checked here.
        /// </summary>
        public string Base12 { get; set; }

        public string Base0 { get; set; }

        public string Subtotal { get; set; }

        public string Interest { get; set; }

        public string DeferredDescription { get; set; }

        public string Iva { get; set; }

        public string Service { get; set; }

        public string Tip { get; set; }

        public string Total { get; set; }

        public string Customer { get; set; }

        public string TotalWithInterest { get; set; }

        public string Currency { get; set; }

        public string Symbol { get; set; }

        public int CatRegionId { get; set; }

        public string Iso { get; set; }

        public string MerchantCode { get; set; }

        public string TerminalCode { get; set; }

        public int IvaPercentage { get; set; }

        /// <summary>
        /// Taxes is null until assigned, so readers check it before iterating.
        /// </summary>
        public List<TaxResultVm> Taxes { get; set; }

        public string CompanyCode { get; set; }

        public string City { get; set; }

        /// <summary>
        /// Discount is nullable, so a missing discount stays null rather than becoming zero.
        /// </summary>
        public decimal? Discount { get; set; }
    }


    public class TaxResultVm
    {
        public string Name { get; set; }

        public string Amount { get; set; }

        public string Value { get; set; }

        public string Tax { get; set; }
    }

    /// <summary>
    /// Adds Currency and Symbol to a tax line; a TaxResultCoreVm can stand wherever a TaxResultVm
    /// is expected.
    /// </summary>
    public class TaxResultCoreVm:TaxResultVm
    {
        public string Currency { get; set; }

        public string Symbol { get; set; }
    }
}
