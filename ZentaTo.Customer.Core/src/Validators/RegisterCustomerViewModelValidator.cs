/*
 * Checks customer registration. Location, birthday, identification, last name and user name are
 * always checked. Password and email rules apply only when UserWebVisibility is true. The promo
 * code is optional and its length is checked only when one is given.
 */
using System;
using FluentValidation;
using ZentaTo.Customer.Core.ViewModel.Register;
using Common = ZentaTo.Resources.Common;
using ZentaTo.Resources.Customer;
using CatCustomerV3Strings = ZentaTo.Resources.CatCustomerV3.Strings;

namespace ZentaTo.Customer.Core.Validators
{
	public class RegisterCustomerViewModelValidator : BaseValidator<RegisterCustomerViewModel>
	{
		public RegisterCustomerViewModelValidator()
		{
            // A null or empty promo code skips this rule, and a 16-character code fails the 1 to
            // 15 length limit.
            RuleFor(vm => vm.PromoCode).Length(1, 15).WithName(Utils.GetStringResource(Strings.PromoCodeOpt))
                .When(x => !String.IsNullOrEmpty(x.PromoCode));

			RuleFor(vm => vm.Birthday).NotEmpty().WithName(Utils.GetStringResource(CatCustomerV3Strings.Birthdate)).Length(1, 10).WithMessage(string.Format(Utils.GetStringResource(Strings.MaximumLengthField), 10, Utils.GetStringResource(CatCustomerV3Strings.Birthdate)));
			// An id of 0 or less means no city or province was chosen, so both of these rules fail
			// with a prompt to select one.
			RuleFor(viewModel => viewModel.CityId).GreaterThan(0).WithMessage(Utils.GetStringResource(Common.Strings.SelectTheCity));
            RuleFor(viewModel => viewModel.StateId).GreaterThan(0).WithMessage(Utils.GetStringResource(Common.Strings.SelectTheProvince));

            // When UserWebVisibility is false, none of these five rules run, so an empty password
            // or email passes.
            When(
                m => m.UserWebVisibility,
                () => {
				    // Equality is checked in both directions so that the mismatch message is
				    // attached to both password fields.
				    RuleFor(vm => vm.VerifyPassword).Equal(x => x.Password).WithMessage(Utils.GetStringResource(Common.Strings.PasswordsNotMatch));
				    RuleFor(vm => vm.Password).Equal(x => x.VerifyPassword).WithMessage(Utils.GetStringResource(Common.Strings.PasswordsNotMatch));
				    RuleFor(vm => vm.VerifyPassword).NotEmpty().WithName(Utils.GetStringResource(Common.Strings.VerifyPassword));
				    RuleFor(vm => vm.Password).NotEmpty().WithName(Utils.GetStringResource(Common.Strings.Password));
				    // The email must be non-empty, in email address format, and at most 50
				    // characters long.
				    RuleFor(vm => vm.Email).NotEmpty().WithName(Utils.GetStringResource(Common.Strings.Email)).EmailAddress().WithName(Utils.GetStringResource(Common.Strings.Email)).Length(1, 50).WithMessage(string.Format(Utils.GetStringResource(Strings.MaximumLengthField), 50, Utils.GetStringResource(Common.Strings.Email)));
			    });
			
            RuleFor(vm => vm.Identification).NotEmpty().WithName(Utils.GetStringResource(Common.Strings.DocumentId)).Length(1, 20).WithMessage(string.Format(Utils.GetStringResource(Strings.MaximumLengthField), 20, Utils.GetStringResource(Common.Strings.DocumentId)));
			RuleFor(vm => vm.LastName).NotEmpty().WithName(Utils.GetStringResource(Common.Strings.Surnames)).Length(1, 70).WithMessage(string.Format(Utils.GetStringResource(Strings.MaximumLengthField), 70, Utils.GetStringResource(Common.Strings.Surnames)));
			RuleFor(vm => vm.UserName).NotEmpty().WithName(Utils.GetStringResource(Common.Strings.Name)).Length(1, 30).WithMessage(string.Format(Utils.GetStringResource(Strings.MaximumLengthField), 30, Utils.GetStringResource(Common.Strings.Name)));
		}
	}
}
