/*
 * Checks a send-transfer view model: the reference only when present, and the amount for
 * non-emptiness.
 */
using FluentValidation;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.ViewModel.Transactions;
using ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.Validators
{
    public class SendTransferViewModelValidator : BaseValidator<SendTransferViewModel>
    {
        public SendTransferViewModelValidator()
        {
            // Because of this When, a null or empty reference skips the 35-character limit
            // entirely, while a 36-character one fails.
            When(m => m.Reference.IsNotNullOrEmpty(), () => {
                RuleFor(viewModel => viewModel.Reference).MaximumLength(35).WithName(Utils.GetStringResource(Strings.Reference));
            });
            RuleFor(viewModel => viewModel._amountDec).NotEmpty().WithName(vm => Utils.GetStringResource(Strings.Amount));
        }

    }
}
