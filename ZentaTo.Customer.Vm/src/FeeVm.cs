/*
 * Holds two nullable decimals, so a missing fee stays null rather than zero.
 */
using System;

namespace ZentaTo.Customer.Vm
{
    public class FeeVm
    {
        public Decimal? WithdrawalsFee { get; set; }

        public Decimal? WithdrawalsMin { get; set; }
    }
}
