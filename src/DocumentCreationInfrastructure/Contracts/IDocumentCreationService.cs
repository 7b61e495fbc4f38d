/*
 * Declares the steps for building a report document: one call creates a new IRatDocument from a
 * template path and two scales, and separate Fill methods each populate part of it, mostly from a
 * DocumentInformation.
 */
using DocumentCreationInfrastructure.Contracts.Models;
using Data;

namespace DocumentCreationInfrastructure.Contracts
{
    public interface IDocumentCreationService
    {
        IRatDocument GetNewDocumentFromTemplate(string templatePath, IScale destinationScale, IScale sourceScale);
        /// <summary>
        /// Unlike most Fill methods, this one takes the template document itself rather than a
        /// DocumentInformation.
        /// </summary>
        void FillTemplateRelationshipInformation(IRatDocument newDocument, IRatDocument template);
        void FillDocumentMainProperties(DocumentInformation documentInformation, IRatDocument newDocument);
        void FillDocumentAuthorSettings(DocumentInformation documentInformation, IRatDocument newDocument);
        void FillDocumentFromTemplate(DocumentInformation documentInformation, IRatDocument newDocument);
        void FillDocumentPeriods(DocumentInformation documentInformation, IRatDocument newDocument);
        void FillDocumentEntities(DocumentInformation documentInformation, IRatDocument newDocument);
        IAuthorSettings GetAuthorSettings(DocumentInformation documentInformation);
        void FillApplicationTableSettings(IRatDocument newDocument);
    }
}
