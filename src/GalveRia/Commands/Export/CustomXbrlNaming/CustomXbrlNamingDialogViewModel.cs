/*
 * Collects the parts of a custom XBRL file name through a confirmation dialog and turns them into
 * one name. Each editable property stores its value through the base setter, which also runs
 * validation with the validator returned from GetValidator. Fixed option lists supply the choices.
 * The report date and the taxonomy custom name are set once at construction. CreateCustomXbrlName
 * hands them, together with the current selections, to the injected provider.
 */
using System;
using System.Collections.Generic;
using Common.Extensions;
using Common.Interaction;
using Services.Export.Contracts;

namespace GalveRia.Commands.Export.CustomXbrlNaming
{
    public sealed class CustomXbrlNamingDialogViewModel : ConfirmationDialogViewModelBase
    {
        private readonly ICustomXbrlFileNameProvider _customXbrlFileNameProvider;
        private readonly DateTime _reportDate;
        private readonly string _taxonomyXbrlCustomName;

        private string _reportingEntity;
        private string _identificationNumber;
        private string _accountingVersion;
        private string _finalVersion;
        private string _subType;

        public CustomXbrlNamingDialogViewModel(ICustomXbrlFileNameProvider customXbrlFileNameProvider,
										       DateTime reportDate, string taxonomyXbrlCustomName)
        {
            _customXbrlFileNameProvider = customXbrlFileNameProvider;
            _reportDate = reportDate;
            _taxonomyXbrlCustomName = taxonomyXbrlCustomName;

            // Runs validation once at construction, so the empty starting selections already have
            // a validation state before the user edits anything; the returned task is not awaited.
            ValidateAllAsync();
        }


        /// <summary>
        /// Each read builds a new read-only list; the other option lists below work the same way.
        /// </summary>
        public IReadOnlyCollection<string> ReportingEntities => new List<string>
        {
            "B - Banks",
            "P - PFS Investment Firms"
        }.ToReadOnly();

        public string ReportingEntity
        {
            get { return _reportingEntity; }
            set { SetAndValidateValue(ref _reportingEntity, value); }
        }

        public string IdentificationNumber
        {
            get { return _identificationNumber; }
            set { SetAndValidateValue(ref _identificationNumber, value); }
        }

        public IReadOnlyCollection<string> AccountingVersions => new List<string>
        {
            "L",
            "N",
            "S",
            "C"
        }.ToReadOnly();

        public string AccountingVersion
        {
            get { return _accountingVersion; }
            set { SetAndValidateValue(ref _accountingVersion, value); }
        }

        public IReadOnlyCollection<string> FinalVersions => new List<string>
        {
            "D - Definitive version (PRODUCTION - FINREP only)",
            "N - Non-Definitive version (PRODUCTION)",
            "X - Definitive version (TEST - FINREP only)",
            "T - Non-Definitive version (TEST)"
        }.ToReadOnly();

        public string FinalVersion
        {
            get { return _finalVersion; }
            set { SetAndValidateValue(ref _finalVersion, value); }
        }

        public IReadOnlyCollection<string> SubTypes => new List<string>
        {
            "S - Simplified",
            "I - Integrated",
            "-"
        }.ToReadOnly();

        public string SubType
        {
            get { return _subType; }
            set { SetAndValidateValue(ref _subType, value); }
        }


        /// <summary>
        /// Passes the property values as they are at the moment of the call, so any selection not
        /// yet made is passed as null.
        /// </summary>
        public string CreateCustomXbrlName()
        {
            return _customXbrlFileNameProvider.CreateCustomXbrlName(ReportingEntity, IdentificationNumber,
                                                                         _reportDate, _taxonomyXbrlCustomName,
                                                                         AccountingVersion, FinalVersion, SubType);
        }
		
        /// <summary>
        /// A new validator instance is created on each call.
        /// </summary>
        protected override FluentValidation.IValidator GetValidator()
        {
            return new CustomXbrlNamingDialogViewModelValidator();
        }
    }
}
