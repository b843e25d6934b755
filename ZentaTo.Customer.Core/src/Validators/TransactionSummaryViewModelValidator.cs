/*
 * Validates the Send field as either a phone number or an email address, depending on IsSms.
 */
using FluentValidation;
using ZentaTo.Customer.Core.ViewModel.Voucher;
using ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.Validators
{
    public class TransactionSummaryViewModelValidator : BaseValidator<TransactionSummaryViewModel>
    {
        public TransactionSummaryViewModelValidator()
        {
            // The trailing When covers the whole chain, so both checks here run only for SMS.
            RuleFor(viewModel => viewModel.Send).NotEmpty().WithName(Utils.GetStringResource(Strings.PhoneNumber))
                .Length(1, 20).WithName(Utils.GetStringResource(Strings.PhoneNumber)).When(viewModel => viewModel.IsSms);

            // Email rules apply when IsSms is false.
            RuleFor(viewModel => viewModel.Send).NotEmpty().WithName(Utils.GetStringResource(Strings.Email))
                .EmailAddress().WithName(Utils.GetStringResource(Strings.Email)).When(viewModel => !viewModel.IsSms);
        }
    }
}
