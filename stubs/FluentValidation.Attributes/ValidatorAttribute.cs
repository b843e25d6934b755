// Replacement for FluentValidation 8's ValidatorAttribute (removed in FluentValidation 9): names the validator type of
// the class it is put on.
using System;

namespace FluentValidation.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class ValidatorAttribute : Attribute
    {
        public ValidatorAttribute(Type validatorType)
        {
            ValidatorType = validatorType;
        }

        public Type ValidatorType { get; }
    }
}
