/*
 * Event data carrying a scanned card's model, set once by the constructor; it is null when none is
 * given.
 */
using ZentaTo.Customer.Core.Model.Navigation;
using System;

namespace ZentaTo.Customer.Core.Helpers
{
    public class ScannedCardEventArgs : EventArgs
    {
        public ScanCardModel ScanCardData { get; private set; }

        public ScannedCardEventArgs(ScanCardModel data = null)
        {
            ScanCardData = data;
        }
    }
}
