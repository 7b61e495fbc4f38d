using System;
using System.Reflection;
using System.Runtime.Serialization;
using Data;
using Services.CurrentDocument;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// ServicesModule's current document service holding a document, as the program holds the one
    /// it opened. Under Mono neither can be built whole (the service's collaborators reach
    /// MessageService, whose answers are WPF types; the document's author settings carry a WPF
    /// font), so both are the program's classes with only the members a test reads set.
    /// </summary>
    internal static class CurrentDocument
    {
        public static RatDocument Document(params (string Property, object Value)[] members)
        {
            var document = (RatDocument)FormatterServices.GetUninitializedObject(typeof(RatDocument));
            global::GalveRia.Tests.DocumentSegments.DocumentSegmentsModuleTests.SetBackingField(document, nameof(RatDocument.Id), Guid.NewGuid());
            foreach (var (property, value) in members)
            {
                var backingField = typeof(RatDocument).GetField($"<{property}>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance);
                if (backingField != null)
                {
                    backingField.SetValue(document, value);
                }
                else
                {
                    typeof(RatDocument).GetProperty(property).SetValue(document, value);
                }
            }

            return document;
        }

        public static CurrentDocumentService Service(RatDocument document)
        {
            var service = (CurrentDocumentService)FormatterServices.GetUninitializedObject(typeof(CurrentDocumentService));
            typeof(CurrentDocumentService).GetField("_currentDocument", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, document);
            return service;
        }
    }
}
