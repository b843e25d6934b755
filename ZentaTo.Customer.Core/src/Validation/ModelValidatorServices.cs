using System;
using System.Collections.Concurrent;
using System.Reflection;
using FluentValidation;
using FluentValidation.Attributes;
using FluentValidation.Results;

namespace ZentaTo.Customer.Core.Validation
{
    /// <summary>
    /// Class to a custom model validations
    /// </summary>
    public sealed class ModelValidatorServices
    {
        private static readonly ModelValidatorServices instance;

        /// <summary>
        /// Static instance constructor to ensure a single instance of ModelValidatorServices
        /// </summary>
        static ModelValidatorServices()
        {
            instance = new ModelValidatorServices();
        }

        /// <summary>
        /// A single cache shared by every caller, keyed by the model type's simple name.
        /// </summary>
        private static readonly Lazy<ConcurrentDictionary<string, IValidator>> _validatorCache =
            new Lazy<ConcurrentDictionary<string, IValidator>>(() =>
                new ConcurrentDictionary<string, IValidator>());

        private static ConcurrentDictionary<string, IValidator> ValidatorDictionary => _validatorCache.Value;

        /// <summary>
        /// Instance of ModelValidatorServices
        /// </summary>
        public static ModelValidatorServices Instance => instance;

        /// <summary>
        /// Constructor
        /// </summary>
        public ModelValidatorServices()
        {
            // This sets the cascade mode for all of FluentValidation, so each property reports at
            // most its first failing rule.
            ValidatorOptions.CascadeMode = CascadeMode.StopOnFirstFailure;
        }

        /// <summary>
        /// Performs model validation
        /// </summary>
        /// <typeparam name="T">The model type</typeparam>
        /// <param name="instance">The instance instatiate of class</param>
        /// <returns>The FluentValidation result</returns>
        public ValidationResult Validate<T>(T instance)
        {
            return GetValidator(instance).Validate(new ValidationContext<object>(instance));
        }

        /// <summary>
        /// Gets the model validator
        /// </summary>
        /// <typeparam name="T">The type of model</typeparam>
        /// <param name="instance">The instance of model</param>
        /// <returns>The IValidator</returns>
        private IValidator GetValidator<T>(T instance)
        {
            // The runtime type is used, not T, so a subclass needs its own ValidatorAttribute.
            var type = instance.GetType();

            var attribute = type.GetTypeInfo().GetCustomAttribute<ValidatorAttribute>();
            if (attribute == null)
            {
                // A model without a ValidatorAttribute cannot be validated and throws here.
                throw new ReflectionTypeLoadException(new[] { typeof(ValidatorAttribute) }, new Exception[] { });
            }
            // The validator is created before GetOrAdd runs, so a new instance is built on every
            // call even when the cache already holds one. Two types with the same Name in
            // different namespaces share one entry.
            return ValidatorDictionary.GetOrAdd(type.Name,
                (IValidator)Activator.CreateInstance(attribute.ValidatorType));
        }
    }
}
