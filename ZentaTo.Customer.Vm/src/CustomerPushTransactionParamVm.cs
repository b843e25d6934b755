/*
 * Defines two payment request shapes that share store, currency, amount, tip, tax, password,
 * location, product, link and reference fields. The first pays with one card, its EncCvv bytes, a
 * payment type and a deferral id. The M variant lists several PaymentCardVm entries instead. Each
 * ProductItem describes one product line by id, name and unit price.
 */
using ZentaTo.Shared.Vm;
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class CustomerPushTransactionParamVm
    {
        public int StoreId { get; set; }
        /// <summary>
        /// Currency is an int id here, unlike the currency string in AmountLinkVm.
        /// </summary>
        public int Currency { get; set; }
        /// <summary>
        /// Total, Amount, Tip and Tax are separate decimals, and nothing here checks that they add
        /// up.
        /// </summary>
        public decimal Total { get; set; }
        public decimal Amount { get; set; }
        public decimal Tip { get; set; }
        public decimal Tax { get; set; }
        public string Password { get; set; }
        public int CardId { get; set; }
        public byte[] EncCvv { get; set; }
        public decimal Lat { get; set; }
        public decimal Lng { get; set; }
        public string LinkId { get; set; }
        public bool Service { get; set; }
        public int PaymentTypeId { get; set; }
        public int DeferredId {get; set; }        
        public List<ProductItem> Products { get; set; }
        public string QrVersion { get; set; }
        public string Reference { get; set; }
    }
    /// <summary>
    /// Moves the card id, CVV and type into each Cards entry, and drops DeferredId and
    /// PaymentTypeId.
    /// </summary>
    public class CustomerPushTransactionMParamVm
    {
        public int StoreId { get; set; }
        public int Currency { get; set; }
        public decimal Total { get; set; }
        public decimal Amount { get; set; }
        public decimal Tip { get; set; }
        public decimal Tax { get; set; }
        public string Password { get; set; }
        public decimal Lat { get; set; }
        public decimal Lng { get; set; }
        public List<PaymentCardVm> Cards { get; set; }
        public bool Service { get; set; }                
        public List<ProductItem> Products { get; set; }
        public string QrVersion { get; set; }
        public string LinkId { get; set; }
        public string Reference { get; set; }
    }

    public class ProductItem
    {
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public decimal UnitPrice { get; set; }
    }
}
