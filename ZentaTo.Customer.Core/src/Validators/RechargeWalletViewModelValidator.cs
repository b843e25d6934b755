/*
 * Requires the recharge amount, read from the _amountDec field, to be at least 0.10; 0.09 fails
 * with the minimum-amount text built from the model's Currency followed by " 0.10".
 */
using FluentValidation;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.ViewModel.MainMenu;
using ZentaTo.Resources.CatCustomerV3;

namespace ZentaTo.Customer.Core.Validators
{
    public class RechargeWalletViewModelValidator : BaseValidator<RechargeWalletViewModel>
    {
        public RechargeWalletViewModelValidator()
        {
            RuleFor(viewModel => viewModel._amountDec)
                .GreaterThanOrEqualTo("0.10".ToDecimal())
                .WithMessage(vm => string.Format(Utils.GetStringResource(Strings.MinimumAmountLimit), vm.Currency + " 0.10"));
        }
    }
}
