/*
 * Passes each attach or detach request for a document on to every injected document change
 * tracker, in array order.
 */
using Data;
using EnsureThat;
using Services.ReportVariables.ChangeTrackers;

namespace Services.ReportVariables
{
	internal sealed class ReportVariablesChangeTracker : IReportVariablesChangeTracker
	{
		public ReportVariablesChangeTracker(IDocumentChangeTracker[] documentChangeTrackers)
		{
			Ensure.That(documentChangeTrackers, "documentChangeTrackers").IsNotNull();

			_documentChangeTrackers = documentChangeTrackers;
		}

		/// <summary>
		/// The document must not be null, and the check runs before any tracker is touched. With an
		/// empty tracker array, this call and DetachDocument do nothing else.
		/// </summary>
		public void AttachDocument(IRatDocument document)
		{
			Ensure.That(document, "document").IsNotNull();

			foreach (var documentChangeTracker in _documentChangeTrackers)
			{
				documentChangeTracker.AttachTo(document);
			}
		}

		public void DetachDocument(IRatDocument document)
		{
			Ensure.That(document, "document").IsNotNull();

			foreach (var documentChangeTracker in _documentChangeTrackers)
			{
				documentChangeTracker.DetachFrom(document);
			}
		}
		
		private readonly IDocumentChangeTracker[] _documentChangeTrackers;
	}
}
