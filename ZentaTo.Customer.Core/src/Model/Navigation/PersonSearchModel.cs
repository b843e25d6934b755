/*
 * Search result for a person. It extends the shared store and person base with phone, region,
 * selected card, amount and store fields.
 */
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Services;
using FFImageLoading.Transformations;
using MvvmCross;
using System.Collections.Generic;
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class PersonSearchModel : StorePersonSearchModel
    {
        /// <summary>
        /// Passing true for person sets TypeTransaction to 5, otherwise it is 3. The image
        /// transformation is a circle with border size 30 on platforms other than Droid and 5 on
        /// Droid, with the same border color string. IDeviceServices must already be registered in
        /// the MvvmCross IoC container, or Resolve fails.
        /// </summary>
        public PersonSearchModel(bool person = false)
        {
            this.TypeTransaction = person ? 5 : 3;
            Transformations = Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() != DeviceTypeEnum.Droid ? new List<FFImageLoading.Work.ITransformation>() { new CircleTransformation(30, "#ff9103") } : new List<FFImageLoading.Work.ITransformation>() { new CircleTransformation(5, "#ff9103") };
        }
        public string IdMember { get; set; }
        public string PhoneNumber { get; set; }
        public int RegionId { get; set; }
        public int SelectedCard { get; set; }
        public string LastNames { get; set; }
        public string Amount { get; set; }
        public int StoreId { get; set; }
    }
}
