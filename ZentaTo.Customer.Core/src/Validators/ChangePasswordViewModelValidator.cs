/*
 * Validates the change-password form: the old, new and repeated passwords must be present, and the
 * new and repeated values must match.
 */
using FluentValidation;
using ZentaTo.Customer.Core.ViewModel.Account;
using ZentaTo.Resources.Customer;
using CatStrings = ZentaTo.Resources.CatCustomerV3.Strings;
using CommonStrings = ZentaTo.Resources.Common.Strings;

namespace ZentaTo.Customer.Core.Validators
{
    public class ChangePasswordViewModelValidator : BaseValidator<ChangePasswordViewModel>
    {
        public ChangePasswordViewModelValidator()
        {
            // The match is checked from both sides so that each password field shows the mismatch;
            // two empty fields count as equal and fail only the NotEmpty rules below.
            RuleFor(vm => vm.VerifyPassword)
                .Equal(vm => vm.Password)
                .WithMessage(Utils.GetStringResource(CommonStrings.PasswordsNotMatch));
            
            RuleFor(vm => vm.Password)
                .Equal(vm => vm.VerifyPassword)
                .WithMessage(Utils.GetStringResource(CommonStrings.PasswordsNotMatch));
            
            // Separate chains run independently, so an empty repeat against "abc" reports both a
            // mismatch and an empty error.
            RuleFor(viewModel => viewModel.OldPassword)
                .NotEmpty()
                .WithName(Utils.GetStringResource(Strings.CurrentPassword));
            
            RuleFor(vm => vm.VerifyPassword)
                .NotEmpty()
                .WithName(Utils.GetStringResource(CatStrings.RepeatNewPassword));
            
            RuleFor(vm => vm.Password)
                .NotEmpty()
                .WithName(Utils.GetStringResource(CatStrings.NewPassword));
        }
    }
}
