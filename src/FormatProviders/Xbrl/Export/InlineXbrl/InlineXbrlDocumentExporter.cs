/*
 * Turns an IRatDocument into an XHTML / Inline XBRL string. The public Export writes into a
 * MemoryStream through an XmlWriter wrapped by HtmlWriter. It first builds an exporting context
 * holding the writer, settings, validation service, continuous tag groups and overlapping tag
 * anchor ids. It then opens the html root, adds namespace and lang attributes when inline XBRL
 * markup is requested, and hands head and body to the injected exporters. After writing finishes,
 * the text is read back and the style placeholder is replaced with styles exported from that same
 * context. The style exporter therefore runs only after head and body have used the context.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using FormatProviders.Xbrl.Contracts;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.HtmlDocumentPartExporters;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using FormatProviders.Xbrl.Export.InlineXbrl.Styles;
using FormatProviders.Xbrl.Extensions;
using Tagging.Contracts;
using HtmlWriter = FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure.HtmlDocumentWriter;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
	using ValidationService = global::Services.Contracts.Validation.IValidationService;

	internal sealed class InlineXbrlDocumentExporter : IInlineXbrlDocumentExporter
	{
		private readonly IContinuousTagFinder _continuousTagFinder;
		private readonly ValidationService _validationService;
		private readonly IDocumentStyleExporter _documentStyleExporter;
		private readonly IHeadExporter _headExporter;
		private readonly IBodyExporter _bodyExporter;


		public InlineXbrlDocumentExporter(IContinuousTagFinder continuousTagFinder, 
			ValidationService validationService, 
			IDocumentStyleExporter documentStyleExporter, 
			IHeadExporter headExporter,
			IBodyExporter bodyExporter)
		{
			Ensure.That(continuousTagFinder, nameof(continuousTagFinder)).IsNotNull();
			Ensure.That(validationService, nameof(validationService)).IsNotNull();
			Ensure.That(documentStyleExporter, nameof(documentStyleExporter)).IsNotNull();
			Ensure.That(headExporter, nameof(headExporter)).IsNotNull();
			Ensure.That(bodyExporter, nameof(bodyExporter)).IsNotNull();

			_continuousTagFinder = continuousTagFinder;
			_validationService = validationService;
			_documentStyleExporter = documentStyleExporter;
			_headExporter = headExporter;
			_bodyExporter = bodyExporter;
		}


		public string Export(InlineXbrlExportSettings exportSettings, IRatDocument document)
		{
			InlineXbrlExportingContext context;

			using (var outputStream = new MemoryStream())
			{
				context = Export(exportSettings, document, outputStream);

				// By now the private overload has flushed and disposed its XmlWriter, so the
				// stream holds the complete markup.
				var content = outputStream.ReadAllText();
				
				// Styles are substituted into the finished text rather than written in place,
				// because they are exported only after the body has been written.
				return content.Into(c => AddStyles(c, context));
			}
		}

		private InlineXbrlExportingContext Export(InlineXbrlExportSettings exportSettings, IRatDocument document, Stream output)
		{
			// When UseXmlHeader is false, no XML declaration is written.
			var xmlWriterSettings = CreateXmlWriterSettings(omitXmlDeclaration: !exportSettings.UseXmlHeader);

			using (var xmlWriter =  XmlWriter.Create(output, xmlWriterSettings))
			{
				var writer = new HtmlWriter(xmlWriter);
				// The context is built before anything is written and carries the same writer, so
				// the head and body exporters append to this stream.
				var context = GetInlineXbrlExportingContext(exportSettings, document, writer);

				writer.WriteStartDocument();

				writer.StartTag("html", "http://www.w3.org/1999/xhtml");

				if (exportSettings.ShouldExportInlineXbrlMarkup)
				{
					// Namespace and lang attributes must be added while the html start tag is
					// still open, before the head exporter writes any child content.
					WriteHtmlTagInlineXbrlAttributes(writer, exportSettings, document);
				}

				_headExporter.ExportHead(context, exportSettings.TitleElementValue);
				
				_bodyExporter.ExportBody(context, exportSettings);

				writer.EndTag();

				xmlWriter.Flush();

				return context;
			}
		}


		private static XmlWriterSettings CreateXmlWriterSettings(bool omitXmlDeclaration)
		{
			// OmitDuplicates drops namespace declarations already in scope, NewLineHandling.None
			// writes newlines in text unchanged, and CheckCharacters makes the writer throw on
			// characters that are invalid in XML.
			return new XmlWriterSettings
			{
				CheckCharacters = true,
				ConformanceLevel = ConformanceLevel.Document,
				Encoding = System.Text.Encoding.UTF8,
				NamespaceHandling = NamespaceHandling.OmitDuplicates,
				NewLineHandling = NewLineHandling.None,
				NewLineOnAttributes = false,
				OmitXmlDeclaration = omitXmlDeclaration
			};
		}


		private static void WriteHtmlTagInlineXbrlAttributes(IHtmlWriter writer, InlineXbrlExportSettings exportSettings, IRatDocument document)
		{
			WriteXmlNamespacesForHtmlTag(writer, exportSettings, document);

			if (exportSettings.ShouldAddLanguageAttributeToRoot)
			{
				writer.AddXmlAttribute("lang", exportSettings.LanguageCode);
			}
		}


		private static void WriteXmlNamespacesForHtmlTag(IHtmlWriter writer, InlineXbrlExportSettings exportSettings, IRatDocument document)
		{
			// The ix prefix is bound to the configured namespace, then one xmlns declaration is
			// added per document namespace alias.
			writer.AddAttribute("xmlns", "ix", null, exportSettings.Namespace);

			foreach (var xmlNamespace in document.XmlNamespaces)
			{
				writer.AddAttribute("xmlns", xmlNamespace.Alias, null, xmlNamespace.Uri);
			}
		}


		private InlineXbrlExportingContext GetInlineXbrlExportingContext(InlineXbrlExportSettings settings, IRatDocument document, IHtmlWriter writer)
		{
			var overlappingTagAnchorIds = GetOverlappingTagAnchorIds(document);
			var continuousTagGroupContainer = _continuousTagFinder.CreateContinuousTagGroupContainer(document);

			return new InlineXbrlExportingContext(_validationService, settings, document, writer, continuousTagGroupContainer, overlappingTagAnchorIds);
		}


		private static IEnumerable<string> GetOverlappingTagAnchorIds(IRatDocument document)
		{
			// A HashSet keeps each id once, even when a bookmark overlaps several earlier ones.
			var result = new HashSet<string>();
			var tagBookmarksAssociatedWithTags = GetTagBookmarksAssociatedWithTags(document);

			// Pairs are compared in list order (i < j). The later bookmark b2 is recorded when it
			// starts strictly inside b1 and ends strictly after it. Example: b1 = [10,20] and b2 =
			// [15,25] adds b2. A nested b2 = [12,18], or one that merely touches at 20, is not
			// added.
			for (var i = 0; i < tagBookmarksAssociatedWithTags.Count; i++)
			{
				var b1 = tagBookmarksAssociatedWithTags[i];

				for (var j = i + 1; j < tagBookmarksAssociatedWithTags.Count; j++)
				{
					var b2 = tagBookmarksAssociatedWithTags[j];

					if (b1.Range.Start.ToInt() < b2.Range.Start.ToInt() && b1.Range.End.ToInt() < b2.Range.End.ToInt() && b2.Range.Start.ToInt() < b1.Range.End.ToInt())
					{
						result.Add(b2.GetTagAnchorId());
					}
				}
			}

			return result;
		}


		private static IList<Bookmark> GetTagBookmarksAssociatedWithTags(IRatDocument document)
		{
			// The single segment's content is cast to SubDocument. Only anchor bookmarks whose tag
			// anchor carries at least one tag are kept.
			return ((SubDocument) document.DocumentSegments.GetSingleSegmentContentNew()).Bookmarks
				.Where(b => b.IsAnchorBookmark() && document.TagAnchors.Find(b.GetTagAnchorId()).Tags.Any()).ToList();
		}


		/// <summary>
		/// string.Replace substitutes every occurrence of the placeholder with the same exported
		/// style text.
		/// </summary>
		private string AddStyles(string content, InlineXbrlExportingContext context) => content.Replace(Constants.Styles.DummyTag, _documentStyleExporter.ExportDocumentStyles(context));
	}
}
