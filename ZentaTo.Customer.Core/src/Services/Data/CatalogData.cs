/*
 * Loads catalog lists for the client: regions, currencies, parent catalog items, banks, bank
 * account types and document types. Most methods forward straight to the REST client through
 * ServiceFetcher.FetchForPresentation; only GetCurrency and RegionsForTransfer send
 * Settings.AuthToken. GetRegions and RegionsForTransfer also convert each RegionsResultVm into a
 * RegionDb and copy Errors and Exceptions from the fetch. Any exception during that conversion is
 * logged through ICrashServices instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Business;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Shared.Vm;
using MvvmCross;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Vm;

namespace ZentaTo.Customer.Core.Services.Data
{
    public class CatalogData
    {
        /// <summary>
        /// countryId defaults to 0 and is forwarded as is.
        /// </summary>
        public static ServiceResult<List<RegionDb>> GetRegions(int countryId = 0)
        {

            var restResult = ServiceFetcher.FetchForPresentation<List<RegionsResultVm>>(() => ZentaToRestMobile.GetRegions(countryId));

            var result = new ServiceResult<List<RegionDb>>();

            try
            {
                // A null fetch result leaves result.Result null instead of an empty list; an empty
                // fetch result gives an empty list.
                if (restResult.Result != null)
                {
                    result.Result = new List<RegionDb>();
                    foreach (var restResultItem in restResult.Result)
                    {
                        var item = new RegionDb()
                        {
                            Id = restResultItem.Id,
                            Name = restResultItem.Name,
                            Prefix = restResultItem.Prefix,
                            Iso = restResultItem.Iso
                        };

                        // ParentId is nullable in the response; only a present value is copied,
                        // otherwise RegionDb.ParentId keeps its initial value.
                        if (restResultItem.ParentId != null)
                        {
                            item.ParentId = restResultItem.ParentId.Value;
                        }

                        result.Result.Add(item);
                    }
                }

                // These are copied only after the loop, so if an exception is thrown during
                // mapping the returned result has them unset and may hold a partly filled list.
                result.Errors = restResult.Errors;
                result.Exceptions = restResult.Exceptions;
            }
            catch (Exception e)
            {
                // The exception is logged as non-fatal and swallowed, so the caller still receives
                // result.
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(e, "Al cargar catálogo de regiones");
            }

            return result;
        }

        public static ServiceResult<List<CompanyCurrency>> GetCurrency()
        {
            return ServiceFetcher.FetchForPresentation<List<CompanyCurrency>>(() => ZentaToRestMobile.GetCurrency(Settings.AuthToken));
        }

        public static ServiceResult<List<CatalogResultVm>> GetParents(int id)
        {
            return ServiceFetcher.FetchForPresentation<List<CatalogResultVm>>(() => ZentaToRestMobile.GetParents(id));
        }

        /// <summary>
        /// The bank list is requested for the given region id, without an auth token.
        /// </summary>
        public static ServiceResult<List<ItemModel>> GetCatBank(int region)
        {
            return ServiceFetcher.FetchForPresentation<List<ItemModel>>(() => ZentaToRestMobile.GetCatBank(region));
        }


        public static ServiceResult<List<ItemModel>> GetTypeAccountBank()
        {
            return ServiceFetcher.FetchForPresentation<List<ItemModel>>(() => ZentaToRestMobile.GetTypeAccountBank());
        }

        public static ServiceResult<List<ItemModel>> GetTypeDocument()
        {
            return ServiceFetcher.FetchForPresentation<List<ItemModel>>(() => ZentaToRestMobile.GetTypeDocument());
        }

        /// <summary>
        /// Uses the same RegionDb mapping as GetRegions, but the data comes from the authenticated
        /// transfer endpoint and failures are logged with their own message.
        /// </summary>
        public static ServiceResult<List<RegionDb>> RegionsForTransfer()
        {

            var restResult = ServiceFetcher.FetchForPresentation<List<RegionsResultVm>>(() => ZentaToRestMobile.GetRegionsForTransfer(Settings.AuthToken));

            var result = new ServiceResult<List<RegionDb>>();

            try
            {
                if (restResult.Result != null)
                {
                    result.Result = new List<RegionDb>();
                    foreach (var restResultItem in restResult.Result)
                    {
                        var item = new RegionDb()
                        {
                            Id = restResultItem.Id,
                            Name = restResultItem.Name,
                            Prefix = restResultItem.Prefix,
                            Iso = restResultItem.Iso
                        };

                        if (restResultItem.ParentId != null)
                        {
                            item.ParentId = restResultItem.ParentId.Value;
                        }

                        result.Result.Add(item);
                    }
                }

                result.Errors = restResult.Errors;
                result.Exceptions = restResult.Exceptions;
            }
            catch (Exception e)
            {
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(e, "Al cargar catálogo de regiones para transferir");
            }

            return result;
        }
    }
}
