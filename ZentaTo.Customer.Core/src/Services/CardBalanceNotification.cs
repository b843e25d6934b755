/*
 * Plain data pairing an integer type and id with a balance.
 */
using System;

namespace ZentaTo.Customer.Core.Services
{
    public class CardBalanceNotification
    {
        public int Type { get; set; }
        public int Id { get; set; }
        public int Balance { get; set; }
    }
}
