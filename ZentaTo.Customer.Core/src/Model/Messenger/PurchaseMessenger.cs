/*
 * Message describing one finished transaction, from amount and store to status and P2P card ids.
 * ToResultParam turns part of it into a TransactionByCustomerResultVm, parsing the text amount
 * into a decimal with helper extensions.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Plugin.Messenger;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Vm;

namespace ZentaTo.Customer.Core.Model.Messenger
{
    public class PurchaseMessenger : MvxMessage
    {
        public long Id { get; set; }
        public string Amount { get; set; }
        public int Type { get; set; }
        public string Currency { get; set; }
        public DateTime DateTime { get; set; }
        public string Image { get; set; }
        public string CategoryImage { get; set; }
        public string StoreName { get; set; }
        public int StoreId { get; set; }
        public bool Test { get; set; }
        public string Message { get; set; }
        public List<int> CardsP2P { get; set; }
        public int StatusId { get; set; }
        public bool RechargeWallet { get; set; }
        public PurchaseMessenger(object sender) : base(sender)
        {
        }

        /// <summary>
        /// Maps only part of the message: StoreName becomes Name and CategoryImage becomes
        /// CatImage, while StoreId, Message, CardsP2P, StatusId and RechargeWallet are left out.
        /// </summary>
        public TransactionByCustomerResultVm ToResultParam()
        {
            var result = new TransactionByCustomerResultVm
            {
                Amount = Amount.ToString().FormatForDecimal().ToDecimal(),
                Currency = Currency,
                Date = DateTime,
                Id = Id,
                Image = Image,
                Name = StoreName,
                Type = Type,
                Test = Test,
                CatImage = CategoryImage
            };
            return result;
        }
    }
}
