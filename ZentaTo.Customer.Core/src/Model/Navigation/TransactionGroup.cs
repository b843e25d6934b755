/*
 * A list of PurchaseSummaryModel items that also carries header data for the group, such as date,
 * pan, brand, status, text color, image settings and visibility flags.
 */
using System.Collections.Generic;
using System.Drawing;
using FFImageLoading.Work;
using FFImageLoading.Transformations;

namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class TransactionGroup : List<PurchaseSummaryModel>
    {
        public string Date { get; set; }
        public string Pan { get; set; }
        public int Brand { get; set; }
        public int StatusId { get; set; }
        public Color TextColor { get; set; }
        public string Image { get; set; }
        public string Amount { get; set; }
        /// <summary>
        /// Fixed at 75, but virtual so a subclass can return another width.
        /// </summary>
        public virtual double DownsampleWidth => 75;

        public List<ITransformation> Transformations { get; set; }
        public int SenderVisibility { get; set; }
        public string ImageLoading { get; set; }
        public bool GiftVisibility { get; set; }
        public bool ShowVoucher { get; set; }
        /// <summary>
        /// List's constructor copies the items from the given collection and throws
        /// ArgumentNullException on null; the header properties stay unset until assigned.
        /// </summary>
        public TransactionGroup(IEnumerable<PurchaseSummaryModel> collection) : base(collection)
        { 
           
        }
    }
}
