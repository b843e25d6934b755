/*
 * Terms screen. It takes Settings.TermsUrl without its final slash and fills the placeholder with
 * the current culture's two-letter language code, for example "es". It sends an analytics event
 * each time the view appears.
 */
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using System;

namespace ZentaTo.Customer.Core.ViewModel.Account
{
    public class TermsAndConditionsViewModel : BaseViewModel
    {
        private string _url;
        public string TermsConditionsString => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.TermsAndCondition).ToUpper();
        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }
        public TermsAndConditionsViewModel()
        {
            var enlace = Settings.TermsUrl.RemoveFinalSlash();
            Url = string.Format(enlace,Culture.TwoLetterISOLanguageName);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            Utilities.SendFirebaseEvent("navigate_terms");
        }
    }
}
