/*
 * Checks that a "month/year" string names the current month or a later one, as a FluentValidation
 * property rule. The ExpirationDateNow extension attaches a new MonthYearNowValidator to a string
 * rule, and the validator takes its error message from a string resource.
 */
using FluentValidation;
using FluentValidation.Validators;
using MvvmCross;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Resources.Customer;
using System;

namespace ZentaTo.Customer.Core.Validation
{
    public class MonthYearNowValidator : PropertyValidator
    {
        /// <summary>
        /// The message is looked up at construction, so IUtilServices must already be registered
        /// with the MvvmCross container when a rule is built.
        /// </summary>
        public MonthYearNowValidator()
            : base(Mvx.IoCProvider.Resolve<IUtilServices>().GetStringResource(Strings.ExpirationDateMustBeGreatherThanActual))
        {

        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Expects "MM/YYYY". Any other format, or a null value, fails
            // validation.
            string[] arrayDate = ((string)context.PropertyValue ?? string.Empty).Split("/".ToCharArray());
            int month, year;
            // The range checks run before the DateTime constructor, which would throw on an
            // out-of-range month or year. For example, "13/2030" parses but returns false here.
            if (arrayDate.Length != 2 || !int.TryParse(arrayDate[0], out month) || !int.TryParse(arrayDate[1], out year)
                || month < 1 || month > 12 || year < 1 || year > 9999)
                return false;
            DateTime date = new DateTime(year, month, 1);

            // A card expiring in the current month still counts as valid; an earlier month this
            // year does not.
            if (date.Year == DateTime.Now.Year)
            {
                // The comparison uses the local clock.
                if (date.Month >= DateTime.Now.Month)
                    return true;
            }
            else if (date.Year > DateTime.Now.Year)
            {
                return true;
            }
            return false;
        }
    }

    public static class MonthYearNowValidatorExtension
    {
        public static IRuleBuilderOptions<T, string> ExpirationDateNow<T>(this IRuleBuilder<T, string> ruleBuilder)
        {
            // Each call creates a new validator, so the message is looked up again every time.
            return ruleBuilder.SetValidator(new MonthYearNowValidator());
        }
    }
}
