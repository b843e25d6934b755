/*
 * Wraps a Total count with a list of bank account responses.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class BankAccountListModel
    {
        public int Total { get; set; }
        public List<BankAccountResponseModel> Accounts { get; set; }
    }
}
