/*
 * Runs the custom validation view model's AddCommand after a full-licence check; when the check
 * fails, nothing else happens.
 */
using GalveRia.Commands.Contracts;
using Data;
using GalveRia.Properties;
using Services.Interfaces;
using LoggerFacadeExtensions = Common.Extensions.LoggerFacadeExtensions;
using Common.Commands;

namespace GalveRia.Commands
{
    internal sealed class AddCustomValidationRuleCommand : AsyncRelayCommand, IAddCustomValidationRuleCommand
    {
        private readonly ILicensingService _licensingService;
        private readonly CustomValidation.CustomValidationViewModel _customValidationViewModel;

        public AddCustomValidationRuleCommand(ILicensingService licensingService, CustomValidation.CustomValidationViewModel customValidationViewModel)
        {
            _licensingService = licensingService;
            _customValidationViewModel = customValidationViewModel;

            // Registers only an execute delegate, with no can-execute predicate.
            InitializeDelegates(DoAddCustomValidationRule);
        }

        private void DoAddCustomValidationRule()
        {
            // Check is valid customer
            bool isLicensed = _licensingService.CheckAccessAndNotifyOnFailure(LicenseType.Full);
            
            if (!isLicensed)
            {
                return;
            }

            // The null-conditional call means a missing view model makes the command do nothing.
            _customValidationViewModel?.AddCommand.Execute(null);
        }
    }
}
