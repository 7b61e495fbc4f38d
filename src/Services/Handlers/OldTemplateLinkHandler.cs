/*
 * Clears template links from a document after a template data adaptor was found. The flag set by
 * TemplateDataAdaptorFoundEvent is consumed by the next CurrentDocumentChangedEvent, so the found
 * event must arrive before the change it applies to.
 */
using Common.Events;
using Data;
using Data.Events;
using Data.Interfaces;
using Services.Events;

namespace Services.Handlers
{
    internal sealed class OldTemplateLinkHandler : IHandles<TemplateDataAdaptorFoundEvent>, IHandles<CurrentDocumentChangedEvent>
    {
        private bool _templateDataAdaptorFound;

        public void Handle(TemplateDataAdaptorFoundEvent @event)
        {
            _templateDataAdaptorFound = true;
        }

        /// <summary>
        /// The flag is reset on every change, even when the document is null, so one found event
        /// affects at most one document change.
        /// </summary>
        public void Handle(CurrentDocumentChangedEvent @event)
        {
            if (_templateDataAdaptorFound && @event.Document != null)
            {
                UnlinkDocumentFromTemplate(@event.Document);
            }

            _templateDataAdaptorFound = false;
        }

        /// <summary>
        /// Clears both the template reference id and path so the document keeps no link to its
        /// template.
        /// </summary>
        private void UnlinkDocumentFromTemplate(IRatDocument document)
        {
            document.TemplateReferenceId = null;
            document.TemplateReferencePath = null;
        }
    }
}
