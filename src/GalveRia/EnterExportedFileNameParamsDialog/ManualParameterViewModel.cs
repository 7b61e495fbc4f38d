/*
 * UI wrapper around one ManualParameter that holds the text the user types. Each assignment of
 * Value goes through SetAndValidateValue, so ManualParameterViewModelValidator rechecks it. The
 * constructor validates once, so the initial empty value is checked too.
 */
using EnsureThat;

using FluentValidation;

using Common.ViewModelInfrastructure;

using Data;

namespace GalveRia.EnterExportedFileNameParamsDialog
{
    /// <summary>
    /// Represents a <see cref="ManualParameter"/> in the UI.
    /// </summary>
    internal sealed class ManualParameterViewModel : ValidatableViewModel
    {
        // Data Members.
        private string _value = string.Empty;
        
        // Construction.
        public ManualParameterViewModel(ManualParameter manualParameter)
        {
            Ensure.That(manualParameter, nameof(manualParameter)).IsNotNull();

            Core = manualParameter;
            ValidateAllAsync();
        }

        // Properties.
        public ManualParameter Core { get; }

        public string Value
        {
            get { return _value; }
            // Changes here alter this object's errors, which the parent view model listens to
            // through ErrorsChanged.
            set { SetAndValidateValue(ref _value, value); }
        }

        // Methods.
        protected override IValidator GetValidator()
        {
            return new ManualParameterViewModelValidator();
        }
    }
}
