/*
 * Base for the view-model validators: each construction resolves the string service and resets
 * FluentValidation's process-wide culture and cascade settings.
 */
using System.Globalization;
using FluentValidation;
using MvvmCross;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Services;

namespace ZentaTo.Customer.Core.Validators
{
    public abstract class BaseValidator<TViewModel> : AbstractValidator<TViewModel> where TViewModel : MvxViewModel
    {
        protected IUtilServices Utils = Mvx.IoCProvider.Resolve<IUtilServices>();
        
        public BaseValidator()
        {
            string isoLanguageName = CultureInfo.CurrentUICulture?.TwoLetterISOLanguageName;
            // An invariant ("iv") or missing UI culture falls back to Spanish default messages.
            if (string.IsNullOrEmpty(isoLanguageName) || isoLanguageName.Equals("iv"))
            {
                ValidatorOptions.LanguageManager.Culture = new CultureInfo("es");
            }
            else
            {
                ValidatorOptions.LanguageManager.Culture = CultureInfo.CurrentUICulture;
            }
            // Each rule chain stops at its first failing check.
            ValidatorOptions.CascadeMode = CascadeMode.StopOnFirstFailure;
        }
    }
}
