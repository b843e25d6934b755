using System;

namespace ZentaTo.Customer.Droid.Helper
{
    /// <summary>
    /// Listens for PurchaseMessenger messages from Start until it is disposed.
    /// </summary>
    public interface IPurchaseMessageSubscriptor : IDisposable
    {
        void Start();
    }
}
