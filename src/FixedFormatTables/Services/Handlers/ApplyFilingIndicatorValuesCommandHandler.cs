using System.Linq;
using Common;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using FixedFormatTables.Contracts.CommandsAndQueries;

namespace FixedFormatTables.Services.Handlers
{
	/// <summary> A ApplyFilingIndicatorValuesCommandHandler.  </summary>
	internal sealed class ApplyFilingIndicatorValuesCommandHandler : IApplyFilingIndicatorValuesCommandHandler
	{
		#region Class Members

		/// <summary> The documents repository.  </summary>
		private readonly IRatDocumentsRepository _documentsRepository;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the ApplyFilingIndicatorValuesCommandHandler class.
		/// </summary>
		/// <param name="documentsRepository">The documents repository. </param>
		public ApplyFilingIndicatorValuesCommandHandler(IRatDocumentsRepository documentsRepository)
		{
			Ensure.That(documentsRepository, nameof(documentsRepository)).IsNotNull();

			_documentsRepository = documentsRepository;
		}

		#endregion

		#region IApplyFilingIndicatorValuesCommandHandler Members

		/// <summary>
		/// Executes the given command and returns the results of the command.
		/// </summary>
		/// <param name="command">The command to execute.</param>
		public void Execute(ApplyFilingIndicatorValuesCommand command)
		{
			Ensure.That(command, nameof(command)).IsNotNull();

			var document = FindDocument(command);

			// Filing indicators are replaced whole by those in the command, not merged.
			ApplyFilingIndicatorsIds(command, document);
		}

		#endregion

		#region Methods

		private IRatDocument FindDocument(DocumentCommandBase command)
		{
			return _documentsRepository.Find(command.DocumentId);
		}

		private static void ApplyFilingIndicatorsIds(ApplyFilingIndicatorValuesCommand command, IRatDocument document)
		{
			// Added to record if there was any alteration to save
			if (!document.PositiveFilingIndicators.SequenceEqual(command.PositiveFilingIndicatorsIds)
				|| !document.NegativeFilingIndicators.SequenceEqual(command.NegativeFilingIndicatorsIds))
			{
				// Marked before the lists are replaced because the comparison needs the old
				// contents.
				document.MakeDirty();
			}

			document.PositiveFilingIndicators.Clear();
			document.PositiveFilingIndicators.AddRange(command.PositiveFilingIndicatorsIds);

			document.NegativeFilingIndicators.Clear();
			document.NegativeFilingIndicators.AddRange(command.NegativeFilingIndicatorsIds);
		}

		#endregion
	}
}
