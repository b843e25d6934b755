/*
 * Requests a saved referred link, a payment link and the referral campaign for the current
 * session. Each static method takes no arguments and reads Settings.AuthToken inside its
 * FetchForPresentation delegate, so the token used is whatever Settings holds when the delegate
 * runs. The class holds no state of its own.
 */
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Business;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Vm;

namespace ZentaTo.Customer.Core.Services.Data
{
    public class ReferredData
    {
        public static ServiceResult<string> SaveLink()
        {
            return ServiceFetcher.FetchForPresentation<string>(() => {
                return ZentaToRestMobile.SaveReferredLink(Settings.AuthToken);
            });
        }

        public static ServiceResult<string> GetLinkPayment()
        {
            return ServiceFetcher.FetchForPresentation<string>(() => {
                return ZentaToRestMobile.GetLinkPayment(Settings.AuthToken);
            });
        }

        public static ServiceResult<RefCampaignResultVm> ReferralCampaign()
        {
            return ServiceFetcher.FetchForPresentation<RefCampaignResultVm>(() => {
                return ZentaToRestMobile.GetReferralCampaign(Settings.AuthToken);
            });
        }
    }
}
