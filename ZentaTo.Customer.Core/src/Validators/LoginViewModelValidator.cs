/*
 * Validates login input: a password must be present, the phone number must be non-empty, digits
 * only and no longer than 15 characters, and CountryId must be above zero.
 */
using FluentValidation;
using ZentaTo.Customer.Core.ViewModel.Auth;
using ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.Validators
{
    public class LoginViewModelValidator : BaseValidator<LoginViewModel>
    {
        public LoginViewModelValidator()
        {
            RuleFor(vm => vm.Password).NotEmpty()  
                .WithName(Utils.GetStringResource(Strings.Password));

            // The pattern is anchored at both ends, so "600 123" fails on the space, while a
            // 16-digit number passes Matches but fails MaximumLength(15).
            RuleFor(viewModel => viewModel.PhoneNumber).NotEmpty()
                .WithName(Utils.GetStringResource(Strings.PhoneNumber))
                .Matches(@"^\d+$")
                .WithMessage(Utils.GetStringResource(Strings.OnlyDigits))
                    .MaximumLength(15).WithMessage(string.Format(Utils.GetStringResource(Resources.Customer.Strings.MaximumLengthField), 15, Utils.GetStringResource(Strings.PhoneNumber)));;

            RuleFor(viewModel => viewModel.CountryId)
                .GreaterThan(0)
                .WithMessage(Utils.GetStringResource(Strings.SelectCountry));
        }
    }
}
