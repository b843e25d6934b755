/*
 * Checks the new password pair on password reset. Both fields must be non-empty and equal, and the
 * mismatch rule is placed on each field so both report it.
 */
using FluentValidation;
using ZentaTo.Customer.Core.ViewModel.ForgotPassword;
using ZentaTo.Resources.CatCustomerV3;
using CommonStrings = ZentaTo.Resources.Common.Strings;

namespace ZentaTo.Customer.Core.Validators
{
	public class ResetPasswordViewModelValidator : BaseValidator<ResetPasswordViewModel>
	{
		public ResetPasswordViewModelValidator()
		{
			RuleFor(vm => vm.VerifyPassword).Equal(vm => vm.Password).WithMessage(Utils.GetStringResource(CommonStrings.PasswordsNotMatch));
			RuleFor(vm => vm.Password).Equal(vm => vm.VerifyPassword).WithMessage(Utils.GetStringResource(CommonStrings.PasswordsNotMatch));
			// Empty fields are reported under the localized new-password labels.
			RuleFor(vm => vm.VerifyPassword).NotEmpty().WithName(Utils.GetStringResource(Strings.RepeatNewPassword));
			RuleFor(vm => vm.Password).NotEmpty().WithName(Utils.GetStringResource(Strings.NewPassword));
		}
	}
}
