/*
 * Refreshes the locally stored list of recent transfer contacts from WalletData.LastTransfer. Each
 * customer is copied into a LastTransferDbRealm, and the list is handed to the Realm service so it
 * replaces what was stored. The bool result tells the caller whether that replacement happened.
 */
using MvvmCross;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Vm;
using System.Collections.Generic;
using System.Threading;

namespace ZentaTo.Customer.Core.Helpers
{
    public class LatestTransfersHelper
    {
        internal static bool UpdateLastTransfers()
        {
            var latestTransferResult = WalletData.LastTransfer();
            // A missing result, or one with errors, returns false before any write, so the stored
            // contacts stay as they were.
            if ((latestTransferResult is null) || latestTransferResult.HasErrors)
                return false;

            var lastTransfers = new List<LastTransferDbRealm>();
            foreach (LatestTransferCustomer latestTransfer in latestTransferResult.Result.Customers)
                lastTransfers.Add(new LastTransferDbRealm()
                {
                    CustomerId = latestTransfer.CustomerId,
                    Image = latestTransfer.Image,
                    LastName = latestTransfer.LastName,
                    Name = latestTransfer.Name,
                    PhoneNumber = latestTransfer.PhoneNumber,
                    Order = latestTransfer.Order
                });

            // The second argument replaces the stored contacts with this list, so none is
            // duplicated.
            RealmDatabaseServices.Instance.Add(lastTransfers, true);
            // Thread.Sleep blocks whichever thread called this, so on iOS a successful call takes
            // at least one second longer.
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
                Thread.Sleep(1000);
            return true;
        }
    }
}
