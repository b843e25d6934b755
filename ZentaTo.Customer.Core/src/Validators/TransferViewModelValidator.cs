/*
 * Requires the transfer amount to be at least the view model's own minimum.
 */
using FluentValidation;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.ViewModel.MainMenu;
using ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.Validators
{
    public class TransferViewModelValidator : BaseValidator<TransferViewModel>
    {
        public TransferViewModelValidator()
        {
            // The minimum is read from each instance, and the failure message embeds the currency,
            // a space, then the formatted minimum.
            RuleFor(viewModel => viewModel._amountDec).GreaterThanOrEqualTo(vm => vm._min).WithMessage(vm => string.Format(Utils.GetStringResource(Resources.CatCustomerV3.Strings.MinimumAmountLimit), vm.Currency + " " + vm._min.ToString().FormatForDecimal()));

        }        
    }
}
