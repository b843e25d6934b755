/*
 * Requires a non-empty SMS code on the client activation view model, and reports a localized
 * message asking the user to confirm the code and phone number.
 */
using FluentValidation;
using ZentaTo.Customer.Core.ViewModel.Register;
using ZentaTo.Resources.Customer;

namespace ZentaTo.Customer.Core.Validators
{
    public class ActivateClientViewModelValidator : BaseValidator<ActivateClientViewModel>
    {
        public ActivateClientViewModelValidator()
        {
            RuleFor(viewModel => viewModel.CodeSms).NotEmpty().WithMessage(Utils.GetStringResource(Strings.ConfirmCodeAndPhoneNumber));
        }
    }
}
