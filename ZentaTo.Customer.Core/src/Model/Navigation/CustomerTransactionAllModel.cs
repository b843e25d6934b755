/*
 * Collects the data for one payment and turns it into the request objects for the different
 * transaction calls. Each To method builds a new request and copies only the fields that call
 * needs. Each one reads the device latitude and longitude from Settings when it runs, so the
 * location is taken at build time and is never stored on the model. The single-card methods send
 * CardId, Cvv and DeferredId, while the Mult variants send the Cards list instead.
 */
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Vm;
using System.Collections.Generic;
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class CustomerTransactionAllModel
    {
        public long TransactionId { get; set; }
        public string Password { get; set; }
        public int PaymentTypeId { get; set; }
        public int CardId { get; set; }
        public byte[] Cvv { get; set; }
        public int DeferredId { get; set; }
        public int StoreId { get; set; }
        public int Currency { get; set; }
        public decimal Total { get; set; }
        public decimal Amount { get; set; }
        public decimal Tip { get; set; }
        public decimal Tax { get; set; }
        public bool Service { get; set; }
        public List<PaymentCardVm> Cards { get; set; }
        public List<ProductItem> Products { get; set; }
        /// <summary>
        /// Builds the push request for a single-card purchase. The QR version, link id and
        /// reference come from the given PurchaseAutopayModel, so passing null throws a
        /// NullReferenceException. Cvv is sent as EncCvv.
        /// </summary>
        public CustomerPushTransactionParamVm ToPush(PurchaseAutopayModel pushParameter)
        {
            CustomerPushTransactionParamVm Data = new CustomerPushTransactionParamVm
            {
                CardId = this.CardId,
                Currency = this.Currency,
                EncCvv = this.Cvv,
                Lat = Settings.MobileLatitude,
                Lng = Settings.MobileLongitude,
                Password = this.Password,
                StoreId = this.StoreId,
                Total = this.Total,
                Tip = this.Tip,
                Tax = this.Tax,
                Amount = this.Amount,
                Service = this.Service,
                PaymentTypeId = this.PaymentTypeId,
                DeferredId = this.DeferredId,
                Products = this.Products,
                QrVersion = pushParameter.QrVersion,
                LinkId = pushParameter.LinkId,
                Reference = pushParameter.Reference
            };
            return Data;
        }
        /// <summary>
        /// Builds the request that refers to an existing TransactionId and uses one card. No
        /// amounts and no StoreId are sent, only the card, payment type, deferral, password and
        /// location.
        /// </summary>
        public CustomerResponseScTransactionParamVm ToStoreCustomer()
        {
            var Data = new CustomerResponseScTransactionParamVm
            {
                TransactionId = this.TransactionId,
                CardId = this.CardId,
                Cvv = this.Cvv,
                Lat = Settings.MobileLatitude,
                Lng = Settings.MobileLongitude,
                Password = this.Password,
                PaymentTypeId = this.PaymentTypeId,
                DeferredId = this.DeferredId
            };
            return Data;
        }
        /// <summary>
        /// An annulment needs only the transaction id, the password and the location. No card or
        /// amount fields are copied.
        /// </summary>
        public AnnulmentParamVm ToAnnul()
        {
            var Data = new AnnulmentParamVm
            {
                TransactionId = this.TransactionId,
                Password = this.Password,
                Lat = Settings.MobileLatitude,
                Lng = Settings.MobileLongitude
            };
            return Data;
        }
        /// <summary>
        /// Multi-card version of ToStoreCustomer: the Cards list takes the place of CardId, Cvv,
        /// PaymentTypeId and DeferredId.
        /// </summary>
        public CustomerResponseScTransactionMParamVm ToStoreCustomerMult()
        {
            var Data = new CustomerResponseScTransactionMParamVm
            {
                Lat = Settings.MobileLatitude,
                Lng = Settings.MobileLongitude,
                Password = this.Password,
                TransactionId = this.TransactionId,
                Cards = this.Cards
            };
            return Data;
        }
        /// <summary>
        /// Multi-card version of ToPush. Products, Service, PaymentTypeId and DeferredId are not
        /// copied, and pushParameter must not be null.
        /// </summary>
        public CustomerPushTransactionMParamVm ToPushMult(PurchaseAutopayModel pushParameter)
        {
            CustomerPushTransactionMParamVm Data = new CustomerPushTransactionMParamVm
            {
                Amount = this.Amount,
                Currency = this.Currency,
                Lat = Settings.MobileLatitude,
                Lng = Settings.MobileLongitude,
                Password = this.Password,
                StoreId = this.StoreId,
                Tax = this.Tax,
                Tip = this.Tip,
                Total = this.Total,
                Cards = this.Cards,
                QrVersion = pushParameter.QrVersion,
                LinkId = pushParameter.LinkId,
                Reference = pushParameter.Reference
            };
            return Data;
        }
    }
}
