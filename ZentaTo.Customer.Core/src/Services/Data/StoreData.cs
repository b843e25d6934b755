/*
 * Lists autopay stores and loads one by id; both calls read Settings.AuthToken when the fetch
 * delegate runs.
 */
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Business;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Vm;

namespace ZentaTo.Customer.Core.Services.Data
{
    public class StoreData
    {
        /// <summary>
        /// The argument order differs from the service call. Here it is offset, regionId, search,
        /// lat, lng, limit; the call receives regionId, limit, offset, search, lat, lng. limit
        /// defaults to 10.
        /// </summary>
        public static ServiceResult<AutopayStoreList> ListAutoPayStores(int offset, int regionId, string search, double lat, double lng, int limit = 10)
        {
            return ServiceFetcher.FetchForPresentation<AutopayStoreList>(() => {
                return ZentaToRestMobile.ListStores(regionId, limit, offset, search, lat, lng, Settings.AuthToken);
            });
        }

        public static ServiceResult<AutopayStore> AutoPayData(int id)
        {
            return ServiceFetcher.FetchForPresentation<AutopayStore>(() => {
                return ZentaToRestMobile.AutoPayStoreId(id, Settings.AuthToken);
            });
        }
    }
}
