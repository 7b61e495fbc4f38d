/*
 * Opens the roll-forward relationship dialog for a single tag anchor. The command is enabled only
 * for a non-null anchor whose tag data type is numeric, whose data does not come from the
 * calculation or report-variable adaptors, and whose tagging period is roll-forwarded according to
 * the resolver's period baskets. Executing it builds a dialog view model from the anchor through
 * the injected factory and raises a confirmation interaction with it.
 */
using System;
using System.Windows.Input;
using Data;
using Data.Enums;
using DevExpress.Mvvm;
using Services.Application.Contracts;
using Services.Contracts.Validation;
using CalculationAdaptor = Services.CalculationAdaptor.CalculationDataAdaptor;
using ReportVariableAdaptor = Services.ReportVariables.ReportVariableDataAdaptor;
using Common.Interaction;
using GalveRia.Properties;
using GalveRia.RollForwardRelationship.RollForwardRelationship;
using GalveRia.RollForwardRelationship.Services;
using static Common.Interaction.ConfirmationEx;

namespace GalveRia.RollForwardRelationship.Commands
{
    internal sealed class SetRollForwardRelationshipCommand : ISetRollForwardRelationshipCommand
    {
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly IValidationService _validationService;
        private readonly IRollForwardRelationshipResolver _rollForwardRelationshipResolver;
        /// <summary>
        /// Produces a fresh dialog view model bound to the given anchor on every execution.
        /// </summary>
        private readonly Func<ITagAnchor, RollForwardRelationshipViewModel> _rollForwardRelationshipViewModelFactory;

        public SetRollForwardRelationshipCommand(
            IInteractionDialogService interactionDialogService,
            IValidationService validationService,
            IRollForwardRelationshipResolver rollForwardRelationshipResolver,
            Func<ITagAnchor, RollForwardRelationshipViewModel> rollForwardRelationshipViewModelFactory)
        {
            _interactionDialogService = interactionDialogService;
            _validationService = validationService;
            _rollForwardRelationshipResolver = rollForwardRelationshipResolver;
            _rollForwardRelationshipViewModelFactory = rollForwardRelationshipViewModelFactory;

            Command = new DelegateCommand<ITagAnchor>(Execute, CanExecute);
        }

        public ICommand Command { get; }

		/// <summary>
		/// The conditions run in order and stop at the first failure, so the null check guards the
		/// later member accesses and the period basket lookup runs last.
		/// </summary>
		private bool CanExecute(ITagAnchor parameter) => parameter != null
													  && _validationService.GetTagDataType(parameter.Data.Type) == DataType.Numeric
													  && parameter.Data.AdaptorType != CalculationAdaptor.Info.TypeName
													  && parameter.Data.AdaptorType != ReportVariableAdaptor.Info.TypeName
													  && _rollForwardRelationshipResolver.GetPeriodBaskets()
														  .IsRollRollForwardedPeriod(parameter.Data.TaggingContext.PeriodId);

		private void Execute(ITagAnchor parameter)
        {
            // Create, from the statically imported ConfirmationEx, combines the dialog title and
            // the new view model into the request that is raised.
            _interactionDialogService
                .GetConfirmationInteractionRequest<RollForwardRelationshipView, RollForwardRelationshipViewModel>()
                .Raise(Create(Resources.RollForwardRelationshipDialogTitle, _rollForwardRelationshipViewModelFactory(parameter)));
        }
    }
}
