/*
 * Checks the card registration form with FluentValidation rules built in the constructor. Alias,
 * holder, CVV and expiry must be present and well formed, while the card number only has to be
 * non-empty. Error messages come from localized resource strings.
 */
using FluentValidation;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Customer.Core.Validation;
using CatCustomerV3Strings = ZentaTo.Resources.CatCustomerV3.Strings;
using ZentaTo.Resources.Customer;

namespace ZentaTo.Customer.Core.Validators
{
	public class RegisterCardViewModelValidator : BaseValidator<RegisterCardViewModel>
	{
		public RegisterCardViewModelValidator()
		{
			RuleFor(vm => vm.Alias).NotEmpty().WithName(Strings.Alias).Length(1, 25).WithMessage(string.Format(Utils.GetStringResource(Strings.MaximumLengthField), 25, Utils.GetStringResource(Strings.Alias)));

			// Holder allows 1 to 100 characters and one to four words of ASCII letters, dots,
			// apostrophes or hyphens, each followed by at most one space. "Ana O'Neil" passes, but
			// two spaces in a row fail.
			RuleFor(vm => vm.CardHolder).NotEmpty().WithName(Utils.GetStringResource(Strings.CardHolder)).Length(1, 100)
				.WithMessage(string.Format(Utils.GetStringResource(Strings.MaximumLengthField), 100, Utils.GetStringResource(Strings.CardHolder)))
				.Matches(@"^((?:[a-zA-Z\.\'\-]+ ?){1,4})$")
				.WithMessage(string.Format(Utils.GetStringResource(CatCustomerV3Strings.InvalidCardHolderName), Utils.GetStringResource(Strings.CardHolder)));

			RuleFor(vm => vm.Cvv).NotEmpty().WithName(Utils.GetStringResource(Strings.Cvv)).Matches(@"^\d{3,4}$")
				.WithMessage(string.Format(Utils.GetStringResource(Strings.CvvValidation), Utils.GetStringResource(Strings.Cvv)));

			// The month is 1-9 or 01-12, then a slash, then 09 or a four-digit year not starting
			// with zero, so "3/2027" and "03/2027" both match.
			RuleFor(vm => vm.ExpirationDate).NotEmpty().WithName(Utils.GetStringResource(Strings.ExpirationDate))
				.Matches(@"^([1-9]|0[1-9]|1[0-2])\/(09|[1-9][0-9][0-9][0-9])$")
				.WithMessage(string.Format(Utils.GetStringResource(Strings.ExpirationDateValidation), Utils.GetStringResource(Strings.ExpirationDate)))
                .ExpirationDateNow();

			RuleFor(vm => vm.CardNumber).NotEmpty().WithName(Utils.GetStringResource(Strings.CardNumber));
		}
	}
}
