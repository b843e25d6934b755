/*
 * Lists recent transfer customers and extends that customer shape for wallet search with
 * currencies, a country, a store id and per-card deferred options. DeferredsToSelectResultVm
 * splits a card's DeferredModel choices into a with-interest list and a without-interest list.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class LatestTransferCustomerList
    {
        public int Total { get; set; }
        public List<LatestTransferCustomer> Customers { get; set; }
    }

    public class CustomerWalletSearchModel : LatestTransferCustomer
    {
        public List<ZentaTo.Shared.Vm.CompanyCurrency> Currencies { get; set; }
        public int CountryId { get; set; }
        public List<DeferredsToSelectResultVm> Cards { get; set; }
        public int StoreId { get; set; }
    }

    public class DeferredsToSelectResultVm
    {
        public int CardId { get; set; }
        public List<DeferredModel> DeferredsWithInteset { get; set; }
        public List<DeferredModel> DeferredsWithoutInteset { get; set; }
        /// <summary>
        /// Deferred is a separate flag, and nothing here ties it to whether the two lists are
        /// empty.
        /// </summary>
        public bool Deferred { get; set; }
    }

    public class DeferredModel
    {
        public string Description { get; set; }
        public int Period { get; set; }
        public int GracePeriod { get; set; }
        /// <summary>
        /// Interest repeats which list a model sits in, and nothing here checks it against that
        /// list.
        /// </summary>
        public bool Interest { get; set; }
        public int DeferredByProcessorId { get; set; }
    }
}
