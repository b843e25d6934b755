/*
 * One user wallet entry: its balance as a MoneyVm, a description, id, creation date and minimum
 * withdrawal amount.
 */
namespace ZentaTo.Customer.Vm
{
    using System;

    public class UserWalletsResponse
    {
        public MoneyVm Balance { get; set; }
        public string Description { get; set; }
        public int Id { get; set; }
        public DateTime CreationDate { get; set; }
        public decimal WithdrawalsMin { get; set; }
    }
}
