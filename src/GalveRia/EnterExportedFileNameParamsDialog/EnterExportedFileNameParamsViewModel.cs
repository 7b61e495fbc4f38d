/*
 * Wraps each manual file-name parameter in its own validatable view model and validates itself as
 * a whole. Whenever any child's errors change, AreParametersValid is revalidated, so HasErrors
 * here tracks every child. The entered values are read back as a dictionary keyed by parameter
 * name.
 */
using EnsureThat;

using FluentValidation;

using Common.Extensions;
using Common.ViewModelInfrastructure;

using Data;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GalveRia.EnterExportedFileNameParamsDialog
{
    /// <summary>
    /// Coordinates the entering of parameter values used in an exported file name.
    /// </summary>
    internal sealed class EnterExportedFileNameParamsViewModel : ValidatableViewModel
    {
        // Construction.
        public EnterExportedFileNameParamsViewModel(IEnumerable<ParameterBase> parameters)
        {
            // Setup the parameter view models.
            Ensure.That(parameters, nameof(parameters)).IsNotNull();

            // Any parameter that is not a ManualParameter makes ToViewModel throw, so construction
            // fails for mixed input.
            Parameters = parameters.Select(ToViewModel)
                                   .ToReadOnly();

            AttachHandlers(Parameters);
            ValidateAllAsync();
        }

        // Properties.
        public IReadOnlyCollection<ManualParameterViewModel> Parameters { get; }

        public bool AreParametersValid => Parameters.All(p => !p.HasErrors);

        // Methods.
        public IReadOnlyDictionary<string, string> GetParameterValuesByName()
        {
            // ToDictionary throws if two parameters share the same Name; values are whatever text
            // each child holds, empty if never edited.
            return Parameters.ToDictionary(p => p.Core.Name, p => p.Value);
        }
        
        protected override IValidator GetValidator()
        {
            return new EnterExportedFileNameParamsViewModelValidator();
        }

        private static ManualParameterViewModel ToViewModel(ParameterBase parameterBase)
        {
            var manualParameter = parameterBase as ManualParameter;
            if (manualParameter == null)
            {
                throw new InvalidOperationException($"Unsupported '{parameterBase.GetType().Name}' parameter type");
            }

            return new ManualParameterViewModel(manualParameter);
        }

        private void AttachHandlers(IEnumerable<ValidatableViewModel> viewModels)
        {
            foreach (var vm in viewModels)
            {
                // A weak handler means the children's ErrorsChanged event does not keep this view
                // model alive.
                WeakEventManager<ValidatableViewModel, EventArgs>.AddHandler(vm, nameof(ErrorsChanged), HandleErrorsChanged);
            }
        }

        private void HandleErrorsChanged(object sender, EventArgs e)
        {
            // Only AreParametersValid is revalidated, which re-runs the validator rule comparing
            // it to true.
            ValidateAsync(nameof(AreParametersValid));
        }
    }
}
