/*
 * Turns a container element holding a Telerik RadDocument in XAML into a RadDocument, then imports
 * it as legacy segments into the document. GetRadDocument finds the RadDocument child and strips
 * attributes and child elements whose names contain certain markers. It then rewrites namespaces
 * through the legacy namespaces service, parses the XAML with XamlFormatProvider and freezes the
 * document's images. Read runs that chain and passes the result to the segments import service.
 */
using Common;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.Application.Contracts;
using Services.Import.Contracts;
using System;
using System.Linq;
using System.Xml.Linq;
using Telerik.Windows.Documents.FormatProviders.Xaml;
using Telerik.Windows.Documents.Model;
using TaxonomyParser;

namespace Services.Serialization.Readers
{
	internal sealed class SingleSegmentDocumentDataReader : ISingleSegmentDocumentDataReader
	{
		private readonly IDocumentImageFreezer _documentImageFreezer;
		private readonly IDocumentSegmentsImportService _documentSegmentsImportService;
		private readonly ILegacyNamespacesService _legacyNamespacesService;

		public SingleSegmentDocumentDataReader(
			IDocumentImageFreezer documentImageFreezer,
			IDocumentSegmentsImportService documentSegmentsImportService,
			ILegacyNamespacesService legacyNamespacesService)
        {
			documentImageFreezer.IsNotNull(nameof(documentImageFreezer));
			documentSegmentsImportService.IsNotNull(nameof(documentSegmentsImportService));
			Ensure.That(legacyNamespacesService, nameof(legacyNamespacesService));

			_documentImageFreezer = documentImageFreezer;
			_documentSegmentsImportService = documentSegmentsImportService;
			_legacyNamespacesService = legacyNamespacesService;
        }

		public void Read(XElement documentContainerElement, IRatDocument document)
		{
			RadDocument radDocument = GetRadDocument(documentContainerElement);
			_documentSegmentsImportService.ImportLegacy(radDocument, document, true);
		}

		public RadDocument GetRadDocument(XElement documentContainerElement)
		{
			// The child is looked up by its local name in Telerik's clr-namespace XML namespace. A
			// container without it raises InvalidOperationException.
			XElement documentElement = documentContainerElement.Element(XNameHelper.GetXName("clr-namespace:Telerik.Windows.Documents.Model;assembly=Telerik.Windows.Documents", "RadDocument"));
			if (documentElement == null)
			{
				throw new InvalidOperationException("Document container element must contain RadDocument");
			}
			// Cleaning runs on the serialized element before the namespaces are updated, so the
			// marker matching sees the names as they were stored.
			string cleanedXaml = CleanXamlOfBreakingItems(documentElement.ToString(SaveOptions.None));
			var xamlFormatProvider = new XamlFormatProvider();
			cleanedXaml = _legacyNamespacesService.UpdateNamespaces(cleanedXaml);
			RadDocument radDocument = xamlFormatProvider.Import(cleanedXaml);
			_documentImageFreezer.FreezeDocumentImages(radDocument);

			return radDocument;
		}

		private static string CleanXamlOfBreakingItems(string xaml)
		{
			XDocument xamlDoc = XDocument.Parse(xaml);
			foreach (XElement el in xamlDoc.Elements())
			{
				CleanXElementOfBreakingItems(el);
			}

			// DisableFormatting writes the cleaned XAML without added indentation or whitespace.
			return xamlDoc.ToString(SaveOptions.DisableFormatting);
		}

		private static void CleanXElementOfBreakingItems(XElement element)
		{
			// Matching uses Contains on the full name string, which includes the namespace in
			// braces. An attribute is dropped if its namespace or its local name contains a
			// marker.
			var newAttrs = element.Attributes().Where(attr => !attr.Name.ToString().Contains("IsUIElementRemoved") &&
															!attr.Name.ToString().Contains("IsAddedToUI") &&
															!attr.Name.ToString().Contains("AssociatedPooledUIElementProvider") &&
															!attr.Name.ToString().Contains("NumStyleLink")).ToList();
			element.ReplaceAttributes(newAttrs);
			// ReplaceNodes keeps only the surviving child elements, so text and comment nodes
			// directly in this element are dropped too.
			var newEles = element.Elements().Where(elem => !elem.Name.ToString().Contains("DefaultStyleSettings")).ToList();
			element.ReplaceNodes(newEles);
			// Recursion runs after the replacement, so only the children that survived are
			// cleaned.
			foreach (XElement el in element.Elements())
			{
				CleanXElementOfBreakingItems(el);
			}
		}
	}
}
