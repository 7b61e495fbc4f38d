/*
 * Lets the user choose which of an Essbase connection's non-static dimensions fills each POV
 * mapping type: entity, year, month and unit. LoadInformation fills DimensionCollection with a
 * blank entry followed by those dimensions. It then preselects, for each type in
 * EssbaseDataAdaptor.MappingTypes, the dimension named in the connection's configuration, or the
 * blank entry if none is named. Every selection change reruns validation, which rejects a named
 * dimension that is picked for more than one type. The set command is enabled only while there are
 * no errors, and both commands raise RequestClose with true or false for the hosting dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common.ViewModelInfrastructure;
using Data;
using FluentValidation;
using FluentValidation.Results;
using Kent.Boogaart.HelperTrinity.Extensions;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;

using Essbase.RefreshLinks.Models;

using Essbase.Properties;

namespace Essbase.EssbasePOVDefaultDialog
{
    public class EssbasePOVDefaultViewModel : ValidatableViewModel
    {
        private EssbaseDataConnection _essbaseConnection;

        public event EventHandler<RequestCloseEventArgs> RequestClose;
        public CustomDimensionItem SelectedEntityDimension
        {
            get => _selectedEntityDimension;
            set
            {
                // Validation is skipped when SetValue reports that nothing changed.
                if (!SetValue(ref _selectedEntityDimension, value))
                {
                    return;
                }

                // All rules are rerun, not just this one, because uniqueness depends on the other
                // selections. For example, picking "Market" for entity when unit already holds
                // "Market" makes the unit selection invalid as well.
                ValidateAllAsync();
            }
        }

        public CustomDimensionItem SelectedYearDimension
        {
            get => _selectedYearDimension;
            set
            {
                if (!SetValue(ref _selectedYearDimension, value))
                {
                    return;
                }

                ValidateAllAsync();
            }
        }

        public CustomDimensionItem SelectedMonthDimension
        {
            get => _selectedMonthDimension;
            set
            {
                if (!SetValue(ref _selectedMonthDimension, value))
                {
                    return;
                }

                ValidateAllAsync();
            }
        }

        public CustomDimensionItem SelectedUnitDimension
        {
            get => _selectedUnitDimension;
            set
            {
                if (!SetValue(ref _selectedUnitDimension, value))
                {
                    return;
                }

                ValidateAllAsync();
            }
        }

        public ICommand SetPOVDefaultsCommand { get; }
        public ICommand CancelCommand { get; }

        public ObservableCollection<CustomDimensionItem> DimensionCollection { get; } = new ObservableCollection<CustomDimensionItem>();

        public EssbasePOVDefaultViewModel()
        {
            SetPOVDefaultsCommand = new DelegateCommand(ExecuteSetPOVDefaultsCommand, CanExecuteSetPOVDefautsCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
        }


        /// <summary>
        /// Confirming is blocked while any selection fails validation, such as when one dimension
        /// is assigned to two mapping types.
        /// </summary>
        private bool CanExecuteSetPOVDefautsCommand(object parameter)
        {
            return !HasErrors;
        }

        private void ExecuteSetPOVDefaultsCommand(object parameter)
        {
            // Value true makes the hosting dialog set DialogResult to true; the cancel command
            // below sends false.
            RequestClose.Raise(this, new RequestCloseEventArgs
            {
                Value = true
            });
        }

        private void ExecuteCancelCommand(object parameter)
        {
            RequestClose.Raise(this, new RequestCloseEventArgs
            {
                Value = false
            });
        }

        /// <summary>
        /// Maps a mapping type to its selection property, which lets the validator compare all four
        /// selections generically. Any type other than these four throws.
        /// </summary>
        public CustomDimensionItem GetSelectedDimension(MappingIdentifierType mappingType)
        {
            switch (mappingType)
            {
                case MappingIdentifierType.EntityIdentifier:
                    return SelectedEntityDimension;
                case MappingIdentifierType.PeriodYear:
                    return SelectedYearDimension;
                case MappingIdentifierType.PeriodMonth:
                    return SelectedMonthDimension;
                case MappingIdentifierType.UnitValue:
                    return SelectedUnitDimension;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mappingType), mappingType, null);
            }
        }

        /// <summary>
        /// Assigns through the property setters rather than the fields, so each assignment that
        /// changes a value also triggers validation.
        /// </summary>
        public void SetSelectedDimension(MappingIdentifierType mappingType, CustomDimensionItem value)
        {
            switch (mappingType)
            {
                case MappingIdentifierType.EntityIdentifier:
                    SelectedEntityDimension = value;
                    break;
                case MappingIdentifierType.PeriodYear:
                    SelectedYearDimension = value;
                    break;
                case MappingIdentifierType.PeriodMonth:
                    SelectedMonthDimension = value;
                    break;
                case MappingIdentifierType.UnitValue:
                    SelectedUnitDimension = value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mappingType), mappingType, null);
            }
        }

        /// <summary>
        /// DimensionCollection is only appended to, so each call adds another blank entry and
        /// another copy of the dimensions. A fresh instance is expected for each load.
        /// </summary>
        public void LoadInformation(EssbaseDataConnection connection)
        {
            _essbaseConnection = connection;
            LoadDimensions();
        }

        /// <summary>
        /// A new validator is built on each call.
        /// </summary>
        protected override IValidator GetValidator()
        {
            return new EssbasePovDefaultViewModelValidator();
        }

        private void LoadDimensions()
        {
            // The same blank instance is added to the list and reused below as the fallback
            // selection for every unmapped type.
            var blankDimension = CustomDimensionItem.CreateBlank();
            DimensionCollection.Add(blankDimension);

            foreach (var dimension in GetNonStaticDimensions())
            {
                DimensionCollection.Add(new CustomDimensionItem(dimension));
            }

            // This loop must run after the collection is filled, because
            // TryGetDimensionFromConnection searches DimensionCollection for the configured
            // dimension.
            foreach (var mappingType in EssbaseDataAdaptor.MappingTypes)
            {
                var customDimension = TryGetDimensionFromConnection(mappingType) ?? blankDimension;

                SetSelectedDimension(mappingType, customDimension);
            }
        }

        private IEnumerable<Essbase.Data.Interfaces.IEssbaseDimension> GetNonStaticDimensions()
        {
            // Keeps only non-static dimensions, in cache order, and unwraps each one to its
            // underlying dimension so LoadDimensions can wrap it in a new CustomDimensionItem.
            return _essbaseConnection.DimensionsCache.Where(dim => !dim.IsStaticDimension).Select(dim => dim.CustomDimension.Dimension);
        }

        private CustomDimensionItem TryGetDimensionFromConnection(MappingIdentifierType mappingType)
        {
            // A missing configuration key, or a value that is empty or whitespace, yields null,
            // and the caller then falls back to the blank entry.
            if (!_essbaseConnection.Configuration.TryGetValue(EssbasePov.GetUniqName(mappingType), out var povUniqueName) || string.IsNullOrWhiteSpace(povUniqueName))
            {
                return null;
            }

            // Matches on UniqueName. It returns null when nothing matches, and SingleOrDefault
            // throws if two entries share that unique name.
            return DimensionCollection.SingleOrDefault(dim => dim.UniqueName == povUniqueName);
        }

        private CustomDimensionItem _selectedEntityDimension;
        private CustomDimensionItem _selectedYearDimension;
        private CustomDimensionItem _selectedMonthDimension;
        private CustomDimensionItem _selectedUnitDimension;
    }

    /// <summary>
    /// Each of the four selections must either count as none or be held by exactly one mapping
    /// type; every rule reports the same message.
    /// </summary>
    internal sealed class EssbasePovDefaultViewModelValidator : AbstractValidator<EssbasePOVDefaultViewModel>
    {
        public EssbasePovDefaultViewModelValidator()
        {
            RuleFor(vm => vm.SelectedEntityDimension)
                .Must(BeNoneOrUnique)
                .WithMessage(Resources.EssbasePOVDefaultsViewModelDimensionUsedValidationMessage);

            RuleFor(vm => vm.SelectedYearDimension)
                .Must(BeNoneOrUnique)
                .WithMessage(Resources.EssbasePOVDefaultsViewModelDimensionUsedValidationMessage);

            RuleFor(vm => vm.SelectedMonthDimension)
                .Must(BeNoneOrUnique)
                .WithMessage(Resources.EssbasePOVDefaultsViewModelDimensionUsedValidationMessage);

            RuleFor(vm => vm.SelectedUnitDimension)
                .Must(BeNoneOrUnique)
                .WithMessage(Resources.EssbasePOVDefaultsViewModelDimensionUsedValidationMessage);
        }

        private static bool BeNoneOrUnique(EssbasePOVDefaultViewModel vm, CustomDimensionItem customDimension)
        {
            // A none selection passes without the uniqueness check, so several types can all be
            // left blank.
            return IsNone(customDimension) || IsUnique(vm, customDimension);
        }

        private static bool IsNone(CustomDimensionItem customDimensionItem)
        {
            // A null item, a null or whitespace name, or a name equal to the localized None text
            // all count as none.
            return string.IsNullOrWhiteSpace(customDimensionItem?.Name)
                || customDimensionItem.Name == Resources.CustomDimensionItemNoneDimensionText;
        }

        private static bool IsUnique(EssbasePOVDefaultViewModel vm, CustomDimensionItem customDimension)
        {
            // Counts how many of the four selections share this item's Name; comparison is by
            // name, not by reference or UniqueName. The checked selection counts itself once, so 1
            // means no other type uses it. If entity and unit both hold "Market", the count is 2
            // and both properties fail.
            return EssbaseDataAdaptor.MappingTypes
                .Select(vm.GetSelectedDimension)
                .Count(dim => dim?.Name == customDimension.Name) == 1;
        }
    }
}
