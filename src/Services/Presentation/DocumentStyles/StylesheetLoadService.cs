using System;
using System.IO;
using System.Linq;
using EnsureThat;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using Services.Presentation.Contracts.Exceptions;

namespace Services.Presentation.DocumentStyles
{
	/// <summary>
	/// Provides functionality for the stylesheets.
	/// </summary>
	internal sealed class StylesheetLoadService: IStylesheetLoadService
	{
		#region Constants

		private const string DefaultStylesFileName = "Styles.docx";
		private const string ConfigurationFolderPath = @"Configuration\";

		#endregion

		#region Fields

		private readonly IDocumentFactory _documentFactory;
		private readonly string _defaultStylesFilePath;

		#endregion

		#region Constructors

		public StylesheetLoadService(IDocumentFactory documentFactory)
		{
			Ensure.That(documentFactory, "documentFactory").IsNotNull();

			_documentFactory = documentFactory;
			// The path is fixed when the service is built, from the application base folder,
			// giving for example "<base>\Configuration\Styles.docx".
			_defaultStylesFilePath = Path.Combine(
				System.AppDomain.CurrentDomain.BaseDirectory, ConfigurationFolderPath, DefaultStylesFileName);
		}

		#endregion

		#region Implementation of IStylesheetLoadService

		public StyleSheet GetNewDefaultStylesheet()
		{
			Document document = _documentFactory.CreateDocument();
			// The styles file is read as OpenXml; a missing file surfaces as a load failure on
			// every call.
			document.LoadDocument(_defaultStylesFilePath, DocumentFormat.OpenXml);
            return new StyleSheet(document);
		}

        /// <summary>
        /// Writes the document's styles (its first segment's, as a template's are read) into an
        /// empty document saved as OpenXml, the form the default styles file is read in; its
        /// defaults and built-in styles (Normal among them) take the document's, as a load reads them.
        /// </summary>
        public void ExportStylesheet(IRatDocument document, string exportPath)
        {
            Ensure.That(document, "document").IsNotNull();
            Document stylesDocument = _documentFactory.CreateDocument();
            ExtractStylesheet(document).Synchronize(stylesDocument);
            stylesDocument.SaveDocument(exportPath, DocumentFormat.OpenXml);
        }

        /// <summary>
        /// Reads an exported stylesheet and overwrites the current segment's matching styles with
        /// its own (adding those it lacks). A file that isn't a stylesheet (unreadable, or with no
        /// Normal style) is a StylesheetLoadException; IO failures pass on as they are.
        /// </summary>
	    public void LoadStylesheet(string stylesheetPath, IRatDocument document)
	    {
            Ensure.That(document, "document").IsNotNull();
            Document stylesDocument = _documentFactory.CreateDocument();
            StyleSheet styleSheet;
            try
            {
                stylesDocument.LoadDocument(stylesheetPath, DocumentFormat.OpenXml);
                styleSheet = new StyleSheet(stylesDocument);
            }
            catch (Exception e) when (!(e is IOException))
            {
                throw new StylesheetLoadException(e);
            }

            styleSheet.Synchronize(document.CurrentSegment.NewContent);
	    }

        public void LoadNewStylesheet(IRatDocument template, IRatDocument document)
        {
            Ensure.That(template, "template").IsNotNull();
            Ensure.That(document, "document").IsNotNull();
            ApplyStylesheet(ExtractStylesheet(template), document);
        }

		#endregion

        private static void ApplyStylesheet(StyleSheet styleSheet, IRatDocument document)
        {
            // Only the document's current segment gets the stylesheet; other segments are not
            // touched here.
            styleSheet.Apply(document.CurrentSegment.NewContent);
        }

        private static StyleSheet ExtractStylesheet(IRatDocument document)
        {
            return new StyleSheet(GetFirstSegment(document).NewContent);
        }

        private static IRaSegmentContent GetFirstSegment(IRatDocument document)
        {
            // First throws when the template has no segments.
            return document.DocumentSegments.GetAllSegments().First();
        }
    }
}
