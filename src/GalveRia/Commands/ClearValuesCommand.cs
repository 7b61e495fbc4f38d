/*
 * After the user confirms a warning, clears the values of all numeric tagged data objects in the
 * current document. For DPM documents it first deletes all rows of variable-row tables, removes
 * the typed domain members those rows leave unused, and rebuilds the table cache; DPM values are
 * then set to an empty string, while other documents get "0". Refreshing the tags, restoring the
 * cursor, ending the busy indicator and setting the dirty flag run through the dispatcher at Send
 * priority.
 */
using System.Linq;
using System.Windows;
using System.Windows.Threading;

using EnsureThat;

using log4net;

using Common;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using GalveRia.DpmServices;
using GalveRia.Properties;
using Services.Application.Contracts.MessageService;
using Services.Contracts.Validation;

namespace GalveRia.Commands
{
	public class ClearValuesCommand : Command
	{
		#region Fields
		private readonly IMessageService _messageService;
		private readonly IValidationService _validationService;
		private readonly ApplicationMenuViewModel _avm;
		private readonly TablesDocumentEditorViewModel _tdevm;
		private readonly ITypedDomainMemberRemovalService _typedDomainMemberRemovalService;
		private static readonly ILog Log = LogManager.GetLogger(typeof(ClearValuesCommand));
		#endregion

		#region Contructor
		public ClearValuesCommand(
			IMessageService messageService, IValidationService validationService, ApplicationMenuViewModel avm,
			TablesDocumentEditorViewModel tdevm, ITypedDomainMemberRemovalService typedDomainMemberRemovalService)
		{
			Ensure.That(messageService, "messageService").IsNotNull();
			Ensure.That(validationService, "validationService").IsNotNull();
			Ensure.That(avm, "avm").IsNotNull();
			Ensure.That(tdevm, "tdevm").IsNotNull();
			Ensure.That(typedDomainMemberRemovalService, "typedDomainMemberRemovalService").IsNotNull();

			_messageService = messageService;
			_validationService = validationService;
			_tdevm = tdevm;
			_typedDomainMemberRemovalService = typedDomainMemberRemovalService;
			_avm = avm;
		}
		#endregion

		#region Public Methods

		public override bool CanExecute(object parameter)
		{
			// Needs an open document while the window is not closing, and for a DPM document at
			// least one table.
			return _avm.CurrentDocument != null && !_avm.IsInWindowClosingProcess && (!_avm.CurrentDocument.IsDPMDocument || _tdevm.Tables.Count > 0);
		}

		public override void Execute(object parameter)
		{
			Log.Info("Clear data object values.");
			// The cursor is saved and the busy indicator started before the question, so both the
			// OK and cancel paths end the indicator; only the OK path restores the cursor.
			_avm.SaveCursorPosition();
			_avm.StartUILevelBusyIndicator("Clearing Values...", 100);
			if (_messageService.ShowWarningQuestion(_avm.CurrentDocument.IsDPMDocument ? Resources.ClearValuesCommandWarningMessageForDPM : Resources.ClearValuesCommandWarningMessage, Resources.ClearValuesCommandMessageBoxCaption) == MessageBoxResult.OK)
			{
				if (_avm.CurrentDocument.IsDPMDocument)
				{
					var variableRows = _tdevm.DeleteAllRowsForVariableRowTables();
					// The typed member cleanup and cache rebuild run only when rows were actually
					// deleted; zero deleted rows skips both.
					if (variableRows.Count > 0)
					{
						_typedDomainMemberRemovalService.DeleteAllUnusedTypedDomainMembers(variableRows);
						_avm.CurrentDocument.ConstructTableCache();
					}
				}

				var dataObjectsToUpdate = _avm.CurrentDocument.TagAnchors.Items.Where(t =>
				{
                    // Tags without Data are skipped, and only tags whose data type maps to Numeric
                    // are cleared.
                    return t.Data != null && _validationService.GetTagDataType(t.Data.Type) == DataType.Numeric;
                }).ToList();

				var value = _avm.CurrentDocument.IsDPMDocument ? string.Empty : "0";
				foreach (var dataObject in dataObjectsToUpdate)
				{
					dataObject.Data.Value = value;
					// The rounding adjustment is zeroed with the value, so a cleared object keeps
					// no leftover adjustment.
					dataObject.Data.RoundingAdjustment = 0;
				}
				// Invoke is synchronous, so Execute returns only after the UI refresh and the
				// dirty flag are done.
				this.Dispatcher.Invoke(() =>
				{
					// Only the IDs of the cleared data objects are refreshed, not every tag in the
					// document.
					_avm.UpdateInlineTags(dataObjectsToUpdate.Select(container => container.Id).ToList());
					_avm.RestoreCursorPosition();
					_avm.EndUILevelBusyIndicator();
					_avm.CurrentDocument.IsDirty = true;
				}, DispatcherPriority.Send);
			}
			else
			{
				_avm.EndUILevelBusyIndicator();
			}
		}
		#endregion
	}
}
