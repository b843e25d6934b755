/*
 * Requires a password and a CVV of exactly three or four digits for a card whose CVV is missing.
 */
using FluentValidation;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.Validators
{
    public class MissingCvvCardViewModelValidator : BaseValidator<MissingCvvCardViewModel>
    {
        public MissingCvvCardViewModelValidator()
        {
            RuleFor(vm => vm.Password).NotEmpty()
            .WithName(Utils.GetStringResource(Strings.Password));

            // The custom text, formatted with the Cvv label, attaches only to Matches, so "12" or
            // "12345" get it; an empty value fails NotEmpty with the default message.
            RuleFor(viewModel => viewModel.Cvv).NotEmpty()
                .Matches(@"^\d{3,4}$")
                .WithName(Utils.GetStringResource(Resources.Customer.Strings.Cvv))
                .WithMessage(string.Format(Utils.GetStringResource(Resources.Customer.Strings.CvvValidation), Utils.GetStringResource(Resources.Customer.Strings.Cvv)));

        }
    }
}
