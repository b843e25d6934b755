/*
 * Registers FluentValidation rules for the account-edit view model: birthday, identification,
 * email, surnames and user name must be non-empty and within a character limit, while city and
 * state only need a value. Display names and messages come from Utils.GetStringResource and are
 * formatted once, when the constructor runs, so they keep the text resolved at that moment.
 */
using FluentValidation;
using ZentaTo.Customer.Core.ViewModel.Account;
using ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.Validators
{
    public class EditCustomerViewModelValidator : BaseValidator<EditCustomerViewModel>
    {
        public EditCustomerViewModelValidator()
        {

            // Each WithMessage covers only the validator just before it, so the formatted limit
            // text belongs to Length; an 11-character Birthday fails Length(1, 10) and reports 10
            // with the birthdate label.
            RuleFor(vm => vm.Birthday).NotEmpty()
                .WithName(Utils.GetStringResource(Resources.CatCustomerV3.Strings.Birthdate))
                .Length(1, 10)
                .WithMessage(string.Format(Utils.GetStringResource(Resources.Customer.Strings.MaximumLengthField), 10, Utils.GetStringResource(Resources.CatCustomerV3.Strings.Birthdate)));

            RuleFor(vm => vm.City).NotEmpty()
                .WithMessage(Utils.GetStringResource(Strings.SelectTheCity));

            RuleFor(vm => vm.State).NotEmpty()
                .WithMessage(Utils.GetStringResource(Strings.SelectTheProvince));

            RuleFor(vm => vm.Identification).NotEmpty()
                .WithName(Utils.GetStringResource(Strings.DocumentId))
                .Length(1, 20)
                .WithMessage(string.Format(Utils.GetStringResource(Resources.Customer.Strings.MaximumLengthField), 20, Utils.GetStringResource(Strings.DocumentId)));

            // EmailAddress reports the library's default message under the Email display name; the
            // repeated WithName sets the same name, and the custom limit text applies only to
            // Length(1, 50).
            RuleFor(vm => vm.Email).NotEmpty()
                .WithName(Utils.GetStringResource(Strings.Email))
                .EmailAddress()
                .WithName(Utils.GetStringResource(Strings.Email))
                .Length(1, 50)
                .WithMessage(string.Format(Utils.GetStringResource(Resources.Customer.Strings.MaximumLengthField), 50, Utils.GetStringResource(Strings.Email)));

            RuleFor(vm => vm.LastName).NotEmpty()
                .WithName(Utils.GetStringResource(Strings.Surnames))
                .Length(1, 70)
                .WithMessage(string.Format(Utils.GetStringResource(Resources.Customer.Strings.MaximumLengthField), 70, Utils.GetStringResource(Strings.Surnames)));

            RuleFor(vm => vm.UserName).NotEmpty()
                .WithName(Utils.GetStringResource(Strings.Name))
                .Length(1, 30)
                .WithMessage(string.Format(Utils.GetStringResource(Resources.Customer.Strings.MaximumLengthField), 30, Utils.GetStringResource(Strings.Name)));
        }
    }
}
