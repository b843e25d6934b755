/*
 * Validates a payout request: the amount must lie between the model's own MinWithdraw and
 * MaxWithdraw, a bank account and wallet must be set, and Reference is length-checked only when it
 * has text. Unqualified Strings here resolves to the CatCustomerV3 resources.
 */
using FluentValidation;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.ViewModel.Balance;
using ZentaTo.Resources.CatCustomerV3;

namespace ZentaTo.Customer.Core.Validators
{
    internal class PayoutViewModelValidator : BaseValidator<PayoutViewModel>
    {
        public PayoutViewModelValidator()
        {
            // The rules AddReferenceMaximumLengthRule registers run only under this condition, so
            // a null or empty Reference skips the 35-character check.
            When(m => m.Reference.IsNotNullOrEmpty(), AddReferenceMaximumLengthRule);

            RuleFor(viewModel => viewModel.AmountDec)
                .GreaterThanOrEqualTo(vm => vm.MinWithdraw).WithMessage(vm => string.Format(Utils.GetStringResource(Strings.MinimumAmountLimit), vm.Symbol + " " + vm.MinWithdraw.ToString().FormatForDecimal()))
                .LessThanOrEqualTo(vm => vm.MaxWithdraw).WithMessage(vm => Utils.GetStringResource(Strings.LessThanEqual))
                .WithName(Utils.GetStringResource(Strings.AmountToPayout));

            RuleFor(viewModel => viewModel.BankAccount).NotEmpty()
                .WithName(Utils.GetStringResource(Strings.SelectBankAccount));

            RuleFor(viewModel => viewModel.Wallet).NotEmpty();
        }

        private void AddReferenceMaximumLengthRule()
        {
            RuleFor(viewModel => viewModel.Reference)
                .MaximumLength(35)
                .WithName(Utils.GetStringResource(Resources.Common.Strings.Reference));
        }
    }
}
