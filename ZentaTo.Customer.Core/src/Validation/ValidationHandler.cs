using System.Collections.Generic;
using System.Linq;
using FluentValidation.Results;

namespace ZentaTo.Customer.Core.Validation
{
    /// <summary>
    /// Validation Handler Sigleton
    /// </summary>
    public sealed class ValidationHandler
    {
        private static readonly ValidationHandler instance;

        /// <summary>
        /// Static instance constructor to ensure a single instance of ValidationHandler
        /// </summary>
        static ValidationHandler()
        {
            instance = new ValidationHandler();
        }

        /// <summary>
        /// The lock keeps one dialog call running at a time when errors arrive from several
        /// threads.
        /// </summary>
        private readonly object _syncRoot = new object();

        private ValidationHandler() { }

        /// <summary>
        /// ValidationHandler Instance
        /// </summary>
        public static ValidationHandler Instance => instance;

        /// <summary>
        /// Validate a ModelView handling the results
        /// </summary>
        /// <typeparam name="TViewModel">ModelView type</typeparam>
        /// <param name="instance">ModelView instance</param>
        /// <returns>ValidationResult</returns>
        public ValidationResult Validate<TViewModel>(TViewModel instance) where TViewModel : class
        {
            // This throws if the view model's type has no ValidatorAttribute.
            var validationResult = ModelValidatorServices.Instance.Validate(instance);
            ProcessValidationResult(validationResult);
            return validationResult;
        }

        /// <summary>
        /// Process the validation result
        /// </summary>
        /// <param name="validationResult">Model collection</param>
        private void ProcessValidationResult(ValidationResult validationResult)
        {
            if (!validationResult.IsValid)
            {
                var failuresStrings = validationResult.Errors.Select(x => x.ErrorMessage).ToList();
                // Validation failures use the alert path with ups set to false.
                ShowErrors(failuresStrings, 0, false);
            }
        }

        /// <summary>
        /// Show errorr message
        /// </summary>
        /// <param name="errors">Collection of errors to show</param>
        public void ShowErrors(IList<string> errors, int severiry = 0, bool ups = true)
        {
            // A null or empty list shows nothing.
            if (errors == null || !errors.Any())
            {
                return;
            }

            lock (_syncRoot)
            {
                // Severity 1 shows a popup alert; every other value shows an alert summary.
                if (severiry != 1)
                {
                    UIErrorPresenter.Instance.ShowErrorSummary(errors, ups);
                }
                else
                {
                    UIErrorPresenter.Instance.ShowErrorPopupSummary(errors);
                }
            }
        }
    }
}
