/*
 * Validates card edits: the CVV format and its conditional requirement, the expiration date format
 * plus the ExpirationDateNow check, the alias and cardholder lengths, and the cardholder name
 * pattern.
 */
using FluentValidation;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Resources.Customer;
using CatStrings = ZentaTo.Resources.CatCustomerV3.Strings;

namespace ZentaTo.Customer.Core.Validators
{
    public class EditCardViewModelValidator : BaseValidator<EditCardViewModel>
    {
        public EditCardViewModelValidator()
        {
            // The CVV pattern applies only to a non-empty value, so a blank CVV passes unless
            // StatusId is 8, in which case the next rule requires it.
            RuleFor(vm => vm.Cvv).Matches("^\\d{3,4}$")
                .WithMessage(string.Format(Utils.GetStringResource(Strings.CvvValidation), Utils.GetStringResource(Strings.Cvv)))
                .When(vm => !string.IsNullOrEmpty(vm.Cvv));

            RuleFor(vm => vm.Cvv).NotEmpty()
                .WithName(Utils.GetStringResource(Strings.Cvv))
                .When(vm => vm.StatusId == 8);

            // The month is 1–9 or 01–12 and the year is "09" or four digits not starting with 0:
            // "3/2027" passes, while "13/2027" and "03/27" fail.
            RuleFor(vm => vm.ExpirationDate).NotEmpty()
                .WithName(Utils.GetStringResource(Strings.ExpirationDate))
                .Matches("^([1-9]|0[1-9]|1[0-2])\\/(09|[1-9][0-9][0-9][0-9])$")
                .WithMessage(string.Format(Utils.GetStringResource(Strings.ExpirationDateValidation), Utils.GetStringResource(Strings.ExpirationDate)))
                .ExpirationDateNow();
            
            RuleFor(vm => vm.Alias)
                .NotEmpty()
                .WithName(Strings.Alias)
                .Length(1, 25)
                .WithMessage(string.Format(Utils.GetStringResource(Strings.MaximumLengthField), 25, Utils.GetStringResource(Strings.Alias)));
                
            // The name allows one to four words of ASCII letters, dots, apostrophes or hyphens,
            // each followed by at most one space; "Ana Maria Lopez" passes, while "Ana María"
            // fails on the accent.
            RuleFor(vm => vm.CardHolder)
                .NotEmpty()
                .WithName(Utils.GetStringResource(Strings.CardHolder))
                .Length(1, 100)
                .WithMessage(string.Format(Utils.GetStringResource(Strings.MaximumLengthField), 100, Utils.GetStringResource(Utils.GetStringResource(Strings.CardHolder))))
                .Matches("^((?:[a-zA-Z\\.\\'\\-]+ ?){1,4})$")
                .WithMessage(string.Format(Utils.GetStringResource(CatStrings.InvalidCardHolderName), Utils.GetStringResource(Strings.CardHolder)));
        }
    }
}
