/*
 * Rejects a person-to-person amount below 0.10. The error message, built for each model instance,
 * puts the model's Currency before 0.10.
 */
using FluentValidation;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.ViewModel.MainMenu;
using ZentaTo.Resources.CatCustomerV3;

namespace ZentaTo.Customer.Core.Validators
{
    public class SendP2pViewModelValidator : BaseValidator<SendP2pViewModel>
	{
		public SendP2pViewModelValidator()
		{
			RuleFor(viewModel => viewModel._amountDec).GreaterThanOrEqualTo("0.10".ToDecimal()).WithMessage(vm => string.Format(Utils.GetStringResource(Strings.MinimumAmountLimit), vm.Currency + " 0.10"));
        }
	}
}
