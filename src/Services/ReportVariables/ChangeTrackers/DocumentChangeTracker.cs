using Data;
using EnsureThat;
using System.ComponentModel;
using System.Linq;

namespace Services.ReportVariables.ChangeTrackers
{
	/// <summary>
	/// Mirrors the document title into the single ReportName variable.
	/// </summary>
	internal sealed class DocumentChangeTracker : GenericChangeTrackerBase<IRatDocument>, IDocumentChangeTracker
	{
		private readonly IReportVariablesSourceDocumentContainer _sourceDocumentContainer;
		private readonly IReportVariablesContainer _reportVariablesContainer;

		public DocumentChangeTracker(
			IReportVariablesSourceDocumentContainer sourceDocumentContainer,
			IReportVariablesContainer reportVariablesContainer)
		{
			Ensure.That(sourceDocumentContainer, "sourceDocumentContainer").IsNotNull();
			Ensure.That(reportVariablesContainer, "reportVariablesContainer").IsNotNull();

			_sourceDocumentContainer = sourceDocumentContainer;
			_reportVariablesContainer = reportVariablesContainer;
		}

		protected override void OnObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Title":
					// Single throws unless exactly one ReportName variable exists, so that
					// variable must be created before the document is attached.
					_reportVariablesContainer.ReportVariables
						.Single(v => v.VariableType == ReportVariableType.ReportName).Value = _sourceDocumentContainer.Document.Title;
					break;

				default:
					break;
			}
		}
	}
}
