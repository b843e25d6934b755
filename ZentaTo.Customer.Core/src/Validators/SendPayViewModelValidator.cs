/*
 * Checks a payment. A currency must be selected, meaning an id above 0, and the 0.10 minimum
 * amount applies only when VisibilityAutopay is true.
 */
using FluentValidation;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.ViewModel.MainMenu;
using ZentaTo.Resources.CatCustomerV3;
using CommonStrings = ZentaTo.Resources.Common.Strings;

namespace ZentaTo.Customer.Core.Validators
{
	public class SendPayViewModelValidator : BaseValidator<SendPayViewModel>
	{
		public SendPayViewModelValidator()
		{
		    // When VisibilityAutopay is false, any AmountDec passes, even zero, but the currency
		    // rule below still runs.
		    When(viewmodel => viewmodel.VisibilityAutopay, () => {
                RuleFor(viewModel => viewModel.AmountDec).GreaterThanOrEqualTo("0.10".ToDecimal()).WithMessage(vm => string.Format(Utils.GetStringResource(Strings.MinimumAmountLimit), vm.Currency + " 0.10"));
            });
            RuleFor(viewModel => viewModel.CurrencyId).GreaterThan(0).WithMessage(Utils.GetStringResource(CommonStrings.SelectCurrency));
        }
	}
}
