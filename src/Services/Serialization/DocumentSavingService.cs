/*
 * Saves a document as an archive in three steps: write the archive to a temporary file, copy it
 * over the destination, then delete the temporary file. The archive holds an XML entry named
 * "rapdfile" and one ".docx" entry per document segment. The XML entry is built by
 * WriteRatDocumentToStream as one root element. Some child elements come from injected writers and
 * the rest from local helpers, in a fixed order that defines the saved layout. Work on live
 * segment content (clearing selections, synchronizing bookmarks, cloning the current segment) goes
 * through the injected context's Invoke. Other segments are cloned directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Common;
using Common.DevExpressExtensions;
using Common.Extensions;
using Common.Helpers;
using DataAdaptors.Common.Contracts;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Ionic.Zip;
using Prism.Events;
using Services.Serialization.Contracts;
using Services.Serialization.Writers;
using SuccincT.Options;
using Data;
using Data.DocumentSegments;
using Data.Events;
using Data.Interfaces;
using Services.Helpers;

namespace Services.Serialization
{
	/// <summary>
	/// Stateless apart from its injected collaborators, so one instance can serve repeated saves;
	/// each Save builds its own archive and XML tree.
	/// </summary>
	internal sealed class DocumentSavingService : IDocumentSavingService
	{
		private readonly IRatDocumentWriterFactory _ratDocumentWriterFactory;
		private readonly ICustomValidationRuleFactory _customValidationRuleFactory;
		private readonly ITagAnchorsWriter _tagAnchorsWriter;
		private readonly ITagsWriter _tagsWriter;
		private readonly IBookmarksWriter _bookmarksWriter;
		private readonly ITuplesWriter _tuplesWriter;
		private readonly IXbrlCustomTypeSerializer _xbrlCustomTypeSerializer;
		private readonly IXbrlMeasureSerializer _xbrlMeasureSerializer;
		private readonly IDocumentFactory _documentFactory;
		private readonly IEventAggregator _eventAggregator;
		/// <summary>
		/// Used to run any step that touches live editor content (selections, bookmarks, the
		/// current segment) through Invoke instead of directly.
		/// </summary>
		private readonly IContext _context;

		/// <summary>
		/// Every dependency is checked for null before any field is set, so a missing registration
		/// fails at construction rather than partway through writing an archive.
		/// </summary>
		public DocumentSavingService(IRatDocumentWriterFactory ratDocumentWriterFactory, ICustomValidationRuleFactory customValidationRuleFactory, ITagAnchorsWriter tagAnchorsWriter, ITagsWriter tagsWriter, IBookmarksWriter bookmarksWriter, ITuplesWriter tuplesWriter, IXbrlCustomTypeSerializer xbrlCustomTypeSerializer, IXbrlMeasureSerializer xbrlMeasureSerializer, IDocumentFactory documentFactory, IEventAggregator eventAggregator, IContext context)
		{
			Ensure.That(ratDocumentWriterFactory, "ratDocumentWriterFactory").IsNotNull();
			Ensure.That(customValidationRuleFactory, "customValidationRuleFactory").IsNotNull();
			Ensure.That(tagAnchorsWriter, "tagAnchorsWriter").IsNotNull();
			Ensure.That(tagsWriter, "tagsWriter").IsNotNull();
			Ensure.That(bookmarksWriter, "bookmarksWriter").IsNotNull();
			Ensure.That(tuplesWriter, "tuplesWriter").IsNotNull();
			Ensure.That(xbrlCustomTypeSerializer, "xbrlCustomTypeSerializer").IsNotNull();
			Ensure.That(xbrlMeasureSerializer, "xbrlMeasureSerializer").IsNotNull();
			Ensure.That(documentFactory, "documentFactory").IsNotNull();
			Ensure.That(eventAggregator, "eventAggregator").IsNotNull();
			Ensure.That(context, "context").IsNotNull();
			_ratDocumentWriterFactory = ratDocumentWriterFactory;
			_customValidationRuleFactory = customValidationRuleFactory;
			_tagAnchorsWriter = tagAnchorsWriter;
			_tagsWriter = tagsWriter;
			_bookmarksWriter = bookmarksWriter;
			_tuplesWriter = tuplesWriter;
			_xbrlCustomTypeSerializer = xbrlCustomTypeSerializer;
			_xbrlMeasureSerializer = xbrlMeasureSerializer;
			_documentFactory = documentFactory;
			_eventAggregator = eventAggregator;
			_context = context;
		}

		/// <summary>
		/// The order matters: the archive is fully written to tempArchiveFile before anything
		/// touches destinationPath, so the destination is replaced by a single File.Copy. The
		/// temporary file is deleted only after that copy returns.
		/// </summary>
		public void Save(IRatDocument document, string destinationPath, string tempArchiveFile)
		{
			// Clears selections in the current segment before any content is cloned or written, so
			// the saved segment does not carry the live selection.
			_context.Invoke(() => document.CurrentSegment.NewContent.Selections.Clear());
			OpenOrCreateZipAndSaveFileAsEntry(tempArchiveFile, document);
			// Overwrites an existing file at destinationPath.
			CopyFromTempFileToFinalDestination(tempArchiveFile, destinationPath);
			// Reached only when both the archive write and the copy succeeded.
			File.Delete(tempArchiveFile);
		}

		/// <summary>
		/// Writes the XML entry first and then the segment entries into the same open archive. The
		/// using block disposes the archive after WriteDocumentSegments has called Save on it.
		/// </summary>
		private void OpenOrCreateZipAndSaveFileAsEntry(string filePath, IRatDocument document)
		{
			using (var zip = ZipPasswordFileHelper.GetOrCreateZip(filePath))
			{
				// The callback first synchronizes bookmarks and then serializes, so the bookmark
				// data written by the bookmarks writer reflects the segment content as it is at
				// save time.
				ZipPasswordFileHelper.SaveEntryToZip(zip, filePath, "rapdfile", xmlWriter =>
				{
					// have to do this so it can be reloaded properly
					_context.Invoke(() => SynchronizeBookmarksBeforeSaving(document));

					// write document to stream
					WriteRatDocumentToStream(document, xmlWriter);
				});
				// Runs after the XML entry has been added; it also changes the archive's password
				// and Zip64 settings before adding segment entries.
				WriteDocumentSegments(document, zip);
			}
		}

		/// <summary>
		/// For each segment, bookmarks are reconciled with that segment's content, and a
		/// SegmentContentChangedEvent is raised when reconciliation dropped any bookmark.
		/// Suppression bookmarks are then synchronized once for the whole document.
		/// </summary>
		private void SynchronizeBookmarksBeforeSaving(IRatDocument document)
		{
			foreach (
				var segment in
					document.DocumentSegments.GetAllSegments())
			{
				// Snapshot taken before synchronizing so the two bookmark sets can be compared
				// afterwards.
				var original = segment.NewContent.GetAllBookmarks();
				document.SynchronizeBookmarksWithSegmentContent(segment.NewContent, segment.SegmentId);
				// Except keeps only bookmarks present before and missing after, so only removals
				// raise the event. For example, before {A, B} and after {A, C} gives {B} and
				// publishes, while before {A} and after {A, B} gives nothing and does not.
				if (
					original.Except(segment.NewContent.GetAllBookmarks())
						.Any())
				{
					// Published with the segment id so listeners can tell which segment's content
					// changed.
					_eventAggregator.GetEvent<SegmentContentChangedEvent>().Publish(segment.SegmentId);
				}
			}
			// Runs after all segments have been synchronized, not per segment.
			document.SuppressionBookmarks.SynchronizeAsSuppressionRulesContainer();
		}

		/// <summary>
		/// Emits one RatDocument root element whose children appear in exactly this order. Moving,
		/// renaming or dropping an element changes the saved format. Booleans and numbers that pass
		/// CultureInfo.InvariantCulture are written independently of the machine culture; for
		/// example, a width of 2.5 is always "2.5", never "2,5".
		/// </summary>
		private void WriteRatDocumentToStream(IRatDocument document, XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("RatDocument");
			// The format version is written as an attribute of the root element, ahead of every
			// child.
			xmlWriter.WriteAttributeString("Version", RatDocumentVersion.V1.ToString());

			// Write helpers to document
			foreach (var documentWriter in _ratDocumentWriterFactory.GetWriters())
			{
				// Each writer from the factory writes its own content directly into the stream,
				// ahead of the elements built here.
				documentWriter.Write(xmlWriter, document);
			}

			// XElement.WriteTo writes each element to the stream immediately, so elements appear
			// in the order of these calls.
			var cultureElement = new XElement("FormatCulture", document.FormatCulture);
			cultureElement.WriteTo(xmlWriter);

			// bool.ToString with the invariant culture yields "True" or "False".
			var isDPMDocumentElement = new XElement("IsDPMDocument", document.IsDPMDocument.ToString(CultureInfo.InvariantCulture));
			isDPMDocumentElement.WriteTo(xmlWriter);

			var isLockedElement = new XElement("IsLocked", document.IsLocked.ToString(CultureInfo.InvariantCulture));
			isLockedElement.WriteTo(xmlWriter);

			var isRefreshLinksSuccessful = new XElement("IsRefreshLinksSuccessful", document.IsRefreshLinksSuccessful.ToString(CultureInfo.InvariantCulture));
			isRefreshLinksSuccessful.WriteTo(xmlWriter);

			// Collects author settings into one element. Option-typed settings add a child only
			// when they hold a value, so an absent child means no value was set.
			var authorSettings = new XElement("AuthorSettings");
			SerializeDefaultDestinationScale(authorSettings, document);
			// When no source scale is set on the document, the application-wide default source
			// scale is written instead, so this element is always present.
			authorSettings.Add(new XElement("DefaultSourceScale", document.AuthorSettings.DefaultSourceDataScale?.Value ?? CustomAppSettingsSectionBase<CommonAppSettings>.Current.DefaultSourceScale));
			// MatchExec runs the lambda only for an option with a value; an empty DateCustomFormat
			// leaves no element at all.
			document.AuthorSettings.DateCustomFormat.MatchExec(dcf => authorSettings.Add(new XElement("DateCustomFormat", dcf)));
			authorSettings.Add(new XElement("DefaultCurrencyUnit", document.AuthorSettings.DefaultCurrencyUnit));
			authorSettings.Add(new XElement("IsXbrlOutputRequired", document.AuthorSettings.IsXbrlOutputRequired));
			document.AuthorSettings.DefaultJurisdiction.MatchExec(dj => authorSettings.Add(new XElement("DefaultJurisdiction", dj)));
			document.AuthorSettings.DefaultAuthority.MatchExec(da => authorSettings.Add(new XElement("DefaultAuthority", da)));
			document.AuthorSettings.TaxonomyExtensionUri.MatchExec(teu => authorSettings.Add(new XElement("TaxonomyExtensionUri", teu)));
			authorSettings.Add(new XElement("IsStatementOfProfitAndLossDisclosedSeparately", document.AuthorSettings.IsStatementOfProfitAndLossDisclosedSeparately));
			authorSettings.Add(new XElement("IsOtherComprehensiveIncomeNetOfTax", document.AuthorSettings.IsOtherComprehensiveIncomeNetOfTax));
			authorSettings.Add(new XElement("IsProfitOrLossFunction", document.AuthorSettings.IsProfitOrLossFunction));
			authorSettings.Add(new XElement("IsStatementOfCashFlowsDirect", document.AuthorSettings.IsStatementOfCashFlowsDirect));
			authorSettings.Add(new XElement("IsStatementOfFinancialPositionCurrentNonCurrent", document.AuthorSettings.IsStatementOfFinancialPositionCurrentNonCurrent));
			// ShouldAutomateTemplateTotalsAndSubtotals is written only for DPM documents, so it is
			// missing from the settings of any other document.
			if (document.IsDPMDocument)
			{
				authorSettings.Add(new XElement("ShouldAutomateTemplateTotalsAndSubtotals", document.AuthorSettings.ShouldAutomateTemplateTotalsAndSubtotals));
			}
			authorSettings.WriteTo(xmlWriter);

			var xelementCustomValidationRules = new XElement("CustomValidations");

			// Rules are written sorted by their Order value, so the saved order does not depend on
			// the collection's internal order.
			foreach (var customValidationRule in document.CustomValidationRules.Items.OrderBy(r => r.Order))
			{
				xelementCustomValidationRules.Add(_customValidationRuleFactory.ToXml(customValidationRule));
			}
			xelementCustomValidationRules.WriteTo(xmlWriter);

			// The enum value is written by its member name.
			var taggingModeElement = new XElement("TaggingMode", document.TaggingMode.ToString());
			taggingModeElement.WriteTo(xmlWriter);

			var IsTrackChangesOnElement = new XElement("IsTrackChangesOn", document.IsTrackChangesOn.ToString());
			IsTrackChangesOnElement.WriteTo(xmlWriter);

			// Table settings are built as one element with a child per setting. A string setting
			// assigned through XElement.Value must be non-null, because that setter rejects null.
			var xtableSettings = new XElement("TableSettings");
			var headerColorElement = new XElement("HeaderColor");
			headerColorElement.Value = document.TableSettings.HeaderColor.ToString();
			xtableSettings.Add(headerColorElement);
			var periodLebelStyleElement = new XElement("PeriodLabelStyle");
			// Looks up every enum member whose description equals the current value's description
			// and writes that description. Single throws when no member matches, or when two
			// members share the same description.
			periodLebelStyleElement.Value = EnumHelper.AsList<QuickTablePeriodLabelStyle>().Where(labelstyle =>
					labelstyle.GetDescription() ==
					document.TableSettings.PeriodLabelStyle.GetDescription())
					.Select(labelstyle => labelstyle.GetDescription()).Single();
			xtableSettings.Add(periodLebelStyleElement);
			var blankRowBeforeSubtotalElement = new XElement("BlankRowBeforeSubtotal");
			blankRowBeforeSubtotalElement.Value = document.TableSettings.BlankRowBeforeSubtotal.ToString();
			xtableSettings.Add(blankRowBeforeSubtotalElement);
			var blankRowAfterSubtotalElement = new XElement("BlankRowAfterSubtotal");
			blankRowAfterSubtotalElement.Value = document.TableSettings.BlankRowAfterSubtotal.ToString();
			xtableSettings.Add(blankRowAfterSubtotalElement);
			var blankRowBeforeGrandTotalElement = new XElement("BlankRowBeforeGrandTotal");
			blankRowBeforeGrandTotalElement.Value = document.TableSettings.BlankRowBeforeGrandTotal.ToString();
			xtableSettings.Add(blankRowBeforeGrandTotalElement);
			var blankRowAfterGrandTotalElement = new XElement("BlankRowAfterGrandTotal");
			blankRowAfterGrandTotalElement.Value = document.TableSettings.BlankRowAfterGrandTotal.ToString();
			xtableSettings.Add(blankRowAfterGrandTotalElement);
			var LineColourElement = new XElement("LineColour");
			LineColourElement.Value = document.TableSettings.LineColour.ToString();
			xtableSettings.Add(LineColourElement);
			var LineSpanElement = new XElement("LineSpan");
			LineSpanElement.Value = EnumHelper.AsList<QuickTableLineSpan>().Where(linespan =>
					linespan.GetDescription() ==
					document.TableSettings.LineSpan.GetDescription())
					.Select(linespan => linespan.GetDescription()).Single();
			xtableSettings.Add(LineSpanElement);

			// Written with the invariant culture so the decimal separator is always a dot.
			var numericColumnWidthInCmElement = new XElement("NumericColumnWidthInCm");
			numericColumnWidthInCmElement.Value = document.TableSettings.NumericColumnWidthInCm.ToString(CultureInfo.InvariantCulture);
			xtableSettings.Add(numericColumnWidthInCmElement);
			var headerLineStyleElement = new XElement("HeaderLineStyle");
			headerLineStyleElement.Value = EnumHelper.AsList<QuickTableLineStyle>().Where(lineStyle =>
					lineStyle.GetDescription() ==
					document.TableSettings.HeaderLineStyle.GetDescription())
					.Select(lineStyle => lineStyle.GetDescription()).Single();
			xtableSettings.Add(headerLineStyleElement);
			var subtotalLineStyleElement = new XElement("SubtotalLineStyle");
			subtotalLineStyleElement.Value = EnumHelper.AsList<QuickTableLineStyle>().Where(lineStyle =>
					lineStyle.GetDescription() ==
					document.TableSettings.SubtotalLineStyle.GetDescription())
					.Select(lineStyle => lineStyle.GetDescription()).Single();
			xtableSettings.Add(subtotalLineStyleElement);
			var subtotalLineAboveElement = new XElement("SubtotalLineAbove");
			subtotalLineAboveElement.Value = document.TableSettings.SubtotalLineAbove.ToString();
			xtableSettings.Add(subtotalLineAboveElement);
			var subtotalIsBoldElement = new XElement("SubtotalIsBold");
			subtotalIsBoldElement.Value = document.TableSettings.SubtotalIsBold.ToString();
			xtableSettings.Add(subtotalIsBoldElement);
			var subtitalIsItalicsElement = new XElement("SubtitalIsItalics");
			subtitalIsItalicsElement.Value = document.TableSettings.SubtitalIsItalics.ToString();
			xtableSettings.Add(subtitalIsItalicsElement);
			var grandTotalLineAboveElement = new XElement("GrandTotalLineAbove");
			grandTotalLineAboveElement.Value = document.TableSettings.GrandTotalLineAbove.ToString();
			xtableSettings.Add(grandTotalLineAboveElement);
			var grandTotalIsBoldElement = new XElement("GrandTotalIsBold");
			grandTotalIsBoldElement.Value = document.TableSettings.GrandTotalIsBold.ToString();
			xtableSettings.Add(grandTotalIsBoldElement);
			var grandTotalLsItalicsElement = new XElement("GrandTotalIsItalics");
			grandTotalLsItalicsElement.Value = document.TableSettings.GrandTotalIsItalics.ToString();
			xtableSettings.Add(grandTotalLsItalicsElement);
			var grandTotalLineStyleElement = new XElement("GrandTotalLineStyle");
			grandTotalLineStyleElement.Value = EnumHelper.AsList<QuickTableLineStyle>().Where(lineStyle =>
					lineStyle.GetDescription() ==
					document.TableSettings.GrandTotalLineStyle.GetDescription())
					.Select(lineStyle => lineStyle.GetDescription()).Single();
			xtableSettings.Add(grandTotalLineStyleElement);
			var noteColumnPositionElement = new XElement("NoteColumnPosition");
			noteColumnPositionElement.Value = EnumHelper.AsList<NoteColumnPosition>().Where(pos =>
				pos.GetDescription() ==
				document.TableSettings.NoteColumnPosition.GetDescription())
				.Select(pos => pos.GetDescription()).Single();
			xtableSettings.Add(noteColumnPositionElement);
			var indentationElement = new XElement("Indentation");
			indentationElement.Value = document.TableSettings.Indentation.ToString(CultureInfo.InvariantCulture);
			xtableSettings.Add(indentationElement);
			var decimalTabStopElement = new XElement("DecimalTabStopIndentation");
			decimalTabStopElement.Value = document.TableSettings.DecimalTabStopIndentation.ToString(CultureInfo.InvariantCulture);
			xtableSettings.Add(decimalTabStopElement);
			var currencyScaleOptionElement = new XElement("CurrencyScaleOption");
			// Unlike the description-based lookups above, this one compares and writes the enum
			// member name from ToString, so the element holds the name and not a description.
			currencyScaleOptionElement.Value = EnumHelper.AsList<TableHeaderCurrencyScaleEnum>().Where(pos =>
				pos.ToString() ==
				document.TableSettings.CurrencyScaleOption.ToString())
				.Select(pos => pos.ToString()).Single();
			xtableSettings.Add(currencyScaleOptionElement);
			var currencySymbolOrISOOptionElement = new XElement("CurrencySymbolOrISOOption");
			currencySymbolOrISOOptionElement.Value = EnumHelper.AsList<CurrencySymbolOrISOEnum>().Where(pos =>
				pos.ToString() ==
				document.TableSettings.CurrencySymbolOrISOOption.ToString())
				.Select(pos => pos.ToString()).Single();
			xtableSettings.Add(currencySymbolOrISOOptionElement);
			var useCurrencyScaleHeaderElement = new XElement("UseCurrencyScaleHeader");
			useCurrencyScaleHeaderElement.Value = document.TableSettings.UseCurrencyScaleHeader.ToString();
			xtableSettings.Add(useCurrencyScaleHeaderElement);
			var separateRowsForCurrencyAndScaleElement = new XElement("SeparateRowsForCurrencyAndScale");
			separateRowsForCurrencyAndScaleElement.Value = document.TableSettings.SeparateRowsForCurrencyAndScale.ToString();
			xtableSettings.Add(separateRowsForCurrencyAndScaleElement);
			var headerTextNoteString = new XElement("HeaderTextNoteString");
			// A null HeaderTextNoteString would make the Value setter throw, as would any of the
			// header text strings below.
			headerTextNoteString.Value = document.TableSettings.HeaderTextNoteString;
			xtableSettings.Add(headerTextNoteString);
			var headerTextHundredthOrPercentageString = new XElement("HeaderTextHundredthOrPercentageString");
			headerTextHundredthOrPercentageString.Value = document.TableSettings.HeaderTextHundredthOrPercentageString;
			xtableSettings.Add(headerTextHundredthOrPercentageString);
			var headerTextAbsoluteString = new XElement("HeaderTextAbsoluteString");
			headerTextAbsoluteString.Value = document.TableSettings.HeaderTextAbsoluteString;
			xtableSettings.Add(headerTextAbsoluteString);
			var headerTextThousandsString = new XElement("HeaderTextThousandsString");
			headerTextThousandsString.Value = document.TableSettings.HeaderTextThousandsString;
			xtableSettings.Add(headerTextThousandsString);
			var headerTextMillionsString = new XElement("HeaderTextMillionsString");
			headerTextMillionsString.Value = document.TableSettings.HeaderTextMillionsString;
			xtableSettings.Add(headerTextMillionsString);
			var headerTextShortScaleBillionsString = new XElement("HeaderTextShortScaleBillionsString");
			headerTextShortScaleBillionsString.Value = document.TableSettings.HeaderTextShortScaleBillionsString;
			xtableSettings.Add(headerTextShortScaleBillionsString);
			var headerTextShortScaleTrillionsString = new XElement("HeaderTextShortScaleTrillionsString");
			headerTextShortScaleTrillionsString.Value = document.TableSettings.HeaderTextShortScaleTrillionsString;
			xtableSettings.Add(headerTextShortScaleTrillionsString);
			xtableSettings.WriteTo(xmlWriter);

			var titleElement = new XElement("Title", document.Title);
			titleElement.WriteTo(xmlWriter);

			var documentTypeElement = new XElement("Type", document.Type.ToString());
			documentTypeElement.WriteTo(xmlWriter);

			// Write taxonomies
			var xelementReferencedTaxonomies = new XElement("ReferencedTaxonomies");
			// Each referenced taxonomy becomes one TaxonomyIdentifier element whose identity lives
			// in its attributes. UniqueId, LanguageCode and SchemaReference must be non-null,
			// since XAttribute rejects a null value.
			foreach (var taxonomyReference in document.TaxonomyReferences.GetAllTaxonomies())
			{
				var xelementTaxonomyIdentifier = new XElement("TaxonomyIdentifier");
				xelementTaxonomyIdentifier.Add(new XAttribute("UniqueID", taxonomyReference.UniqueId));
				xelementTaxonomyIdentifier.Add(new XAttribute("LanguageCode", taxonomyReference.LanguageCode));
				xelementTaxonomyIdentifier.Add(new XAttribute("SchemaRef", taxonomyReference.SchemaReference));
				// CustomXbrlName is optional; null, empty or whitespace-only names leave the
				// attribute out entirely.
				if (!string.IsNullOrWhiteSpace(taxonomyReference.CustomXbrlName))
				{
					xelementTaxonomyIdentifier.Add(new XAttribute("CustomXbrlName", taxonomyReference.CustomXbrlName));
				}
				xelementReferencedTaxonomies.Add(xelementTaxonomyIdentifier);
			}
			xelementReferencedTaxonomies.WriteTo(xmlWriter);



			// Write tuples
			_tuplesWriter.WriteTuples(xmlWriter, document);

			// Write footnotes
			WriteFootnotes(document, xmlWriter);

			// Write tags
			_tagsWriter.WriteTags(xmlWriter, document);

			// Write bookmarks
			_bookmarksWriter.WriteBookmarks(xmlWriter, document);



			// Periods
			var xelementPeriods = new XElement("Periods");
			// Each period becomes one Period element holding its data as attributes; Name, Id and
			// CategoryId must be non-null for XAttribute.
			foreach (var period in document.Periods)
			{
				var xelementPeriod = new XElement("Period");
				xelementPeriod.Add(new XAttribute("Name", period.Name));
				xelementPeriod.Add(new XAttribute("Type", period.Type.ToString()));
				// Start and end dates are formatted with the invariant culture, so the saved text
				// does not depend on the machine's regional settings.
				xelementPeriod.Add(new XAttribute("StartDate", period.StartDate.ToString(CultureInfo.InvariantCulture)));
				// Periods without an end date get no EndDate attribute, so the attribute's absence
				// encodes a missing end date.
				if (period.EndDate.HasValue)
				{
					xelementPeriod.Add(new XAttribute("EndDate", period.EndDate.Value.ToString(CultureInfo.InvariantCulture)));
				}
				xelementPeriod.Add(new XAttribute("UniqueId", period.Id));
				xelementPeriod.Add(new XAttribute("CategoryID", period.CategoryId));
				xelementPeriod.Add(new XAttribute("Role", period.Role.ToString()));
				xelementPeriod.Add(new XAttribute("isDefault", period.IsDefault.ToString()));
				xelementPeriods.Add(xelementPeriod);
			}
			xelementPeriods.WriteTo(xmlWriter);

			// Each of these four document-level values is written only when it has a value, so a
			// missing element means the value was unset.
			if (document.ReportDate.HasValue)
			{
				var reportDateElement = new XElement("ReportDate");
				reportDateElement.Value = document.ReportDate.Value.ToString(CultureInfo.InvariantCulture);
				reportDateElement.WriteTo(xmlWriter);
			}

			if (document.PeriodsMode.HasValue)
			{
				var periodsModeElement = new XElement("PeriodsMode");
				periodsModeElement.Value = document.PeriodsMode.Value.ToString();
				periodsModeElement.WriteTo(xmlWriter);
			}

			if (document.Frequency.HasValue)
			{
				var frequencyElement = new XElement("Frequency");
				frequencyElement.Value = document.Frequency.Value.ToString();
				frequencyElement.WriteTo(xmlWriter);
			}

			if (document.ComparativePeriodsCount.HasValue)
			{
				var comparativePeriodsCountElement = new XElement("ComparativePeriodsCount");
				comparativePeriodsCountElement.Value = document.ComparativePeriodsCount.Value.ToString(CultureInfo.InvariantCulture);
				comparativePeriodsCountElement.WriteTo(xmlWriter);
			}

			// Entities
			var xelementEntities = new XElement("Entities");
			// Each entity becomes one Entity element. Name and EntityIdentifier are always
			// written; country and scheme attributes are written in pairs only when their object
			// is non-null.
			foreach (var entity in document.Entities)
			{
				var xelementEntity = new XElement("Entity");
				xelementEntity.Add(new XAttribute("Name", entity.Name));
				xelementEntity.Add(new XAttribute("Id", entity.EntityIdentifier));
				// Both country attributes come from the same object, so either both are present or
				// neither is.
				if (entity.CountryOfIncorporation != null)
				{
					xelementEntity.Add(new XAttribute("CountryName", entity.CountryOfIncorporation.Name));
					xelementEntity.Add(new XAttribute("Code", entity.CountryOfIncorporation.Code));
				}
				if (entity.Scheme != null)
				{
					xelementEntity.Add(new XAttribute("SchemeDescription", entity.Scheme.SchemeDescription));
					xelementEntity.Add(new XAttribute("SchemeUri", entity.Scheme.SchemeUri));
				}
				xelementEntity.Add(new XAttribute("Uid", entity.Id));
				xelementEntity.Add(new XAttribute("IsDefault", entity.IsDefault.ToString()));
				xelementEntities.Add(xelementEntity);
			}
			xelementEntities.WriteTo(xmlWriter);

			// Units
			var xelementUnits = new XElement("Units");
			// Each unit becomes one Unit element with scalar data as attributes and its measures
			// as child elements built by the measure serializer.
			foreach (var unit in document.Units)
			{
				var xelementUnit = new XElement("Unit");
				// A denominator exponent of zero or less is not written. For example, an exponent
				// of 0 gives no attribute, while 2 gives denominatorExponent="2".
				if (unit.DenominatorExponent > 0)
				{
					xelementUnit.Add(new XAttribute("denominatorExponent", unit.DenominatorExponent.ToString()));
				}
				xelementUnit.Add(new XAttribute("id", unit.Id));
				xelementUnit.Add(new XAttribute("name", unit.Name));
				xelementUnit.Add(new XAttribute("numeratorExponent", unit.NumeratorExponent.ToString()));
				// The Denominator element is optional, but Numerator below is always written, so
				// each unit needs a numerator.
				if (unit.Denominator != null)
				{
					xelementUnit.Add(_xbrlMeasureSerializer.ToXElement("Denominator", unit.Denominator));
				}
				xelementUnit.Add(_xbrlMeasureSerializer.ToXElement("Numerator", unit.Numerator));
				xelementUnits.Add(xelementUnit);
			}
			xelementUnits.WriteTo(xmlWriter);

			// Write Tag Anchors
			_tagAnchorsWriter.WriteTagAnchors(xmlWriter, document);

			// Connections
			var xelementConnections = new XElement("Connections");
			// Each connection serializes itself, in the collection's order.
			foreach (var connection in document.Connections.Items)
			{
				xelementConnections.Add(connection.ToXml());
			}
			xelementConnections.WriteTo(xmlWriter);

			// The wrapper element is opened and closed on the raw writer, and each top-level typed
			// domain item is written as a whole subtree in between.
			xmlWriter.WriteStartElement("TypedDomainMembers");
			document.TypedDomainMembers.ToList().ForEach(typedDom =>
			{
				GetXElementForTypedDomainItem(typedDom).WriteTo(xmlWriter);
			});
			xmlWriter.WriteEndElement();

			// Each mapping table is written as a complete XElement inside a wrapper opened and
			// closed on the raw writer, holding its type, root column, root data, columns, mapped
			// values and an optional TimeStamp.
			xmlWriter.WriteStartElement("MappingTables");
			foreach (var mappingTable in document.MappingTables.Items)
			{
				var mappingTableXml = new XElement("MappingTable");
				mappingTableXml.Add(new XAttribute("Type", mappingTable.Type.ToString()));
				mappingTableXml.Add(new XElement("RootColumn", GetXElementForMappingColumn(mappingTable.RootColumn)));
				mappingTableXml.Add(new XElement("RootData", GetDataEntryXElementList(mappingTable.RootData)));
				mappingTableXml.Add(new XElement("Columns", GetMappingColumnXElementList(mappingTable.Columns)));
				mappingTableXml.Add(new XElement("MappedValues", GetMappedValuesXElementList(mappingTable.MappedData)));
				WriteTimeStamp(mappingTable, mappingTableXml);
				mappingTableXml.WriteTo(xmlWriter);
			}
			xmlWriter.WriteEndElement();

			// The Value setter requires TableRulesExclusionList to be non-null.
			var tableSubTableRulesExclusionListElement = new XElement("TableRulesExclusionList");
			tableSubTableRulesExclusionListElement.Value = document.TableRulesExclusionList;
			tableSubTableRulesExclusionListElement.WriteTo(xmlWriter);

			// Closes the RatDocument root that was opened at the start, then ends the document.
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndDocument();
		}

		/// <summary>
		/// Writes DefaultScale in one of two shapes. A scale that implements
		/// IVariableScaleReference is written as its short description with its Id as an attribute;
		/// any other scale is written as its Value alone.
		/// </summary>
		private static void SerializeDefaultDestinationScale(XElement authorSettingsElement, IRatDocument fileToSave)
		{
			var xelementDefaultDestinationScale = new XElement("DefaultScale");
			// The as cast yields null for a scale that is not a variable scale reference, which
			// selects the else branch. A null DefaultDestinationScale also lands there and fails
			// on .Value, so a destination scale must be set.
			var defaultDestinationScaleReference = fileToSave.AuthorSettings.DefaultDestinationScale as IVariableScaleReference;
			if (defaultDestinationScaleReference != null)
			{
				xelementDefaultDestinationScale.SetValue(defaultDestinationScaleReference.ShortDescription);
				xelementDefaultDestinationScale.Add(new XAttribute("DefaultDestinationScaleId", defaultDestinationScaleReference.Id));
			}
			else
			{
				// Plain scales carry no id attribute, which is how the two shapes differ in the
				// saved XML.
				xelementDefaultDestinationScale.SetValue(fileToSave.AuthorSettings.DefaultDestinationScale.Value);
			}
			authorSettingsElement.Add(xelementDefaultDestinationScale);
		}

		/// <summary>
		/// An empty footnote collection still writes an empty Footnotes element.
		/// </summary>
		private static void WriteFootnotes(IRatDocument document, XmlWriter xmlWriter)
		{
			var xelementFootnotes = new XElement("Footnotes", document.XbrlFootnotes.Items.Select(f => f.ToXElement()));
			xelementFootnotes.WriteTo(xmlWriter);
		}

		/// <summary>
		/// Builds a typed domain item and, recursively, all of its sub-items as nested
		/// TypedDomainItem elements, so the saved tree mirrors the item tree. The item tree must be
		/// acyclic, or the recursion never ends.
		/// </summary>
		private XElement GetXElementForTypedDomainItem(ITypedDomainItem typedDomainItem)
		{
			// XElement ignores null content, so each conditional null leaves that attribute out.
			// For example, an item with Id equal to Guid.Empty and an empty DisplayName gets
			// neither uniqueId nor displayName.
			var typedDomainItemElement = new XElement("TypedDomainItem",
				typedDomainItem.Id != Guid.Empty ? new XAttribute("uniqueId", typedDomainItem.Id) : null,
				!string.IsNullOrEmpty(typedDomainItem.DimensionId) ? new XAttribute("dimensionId", typedDomainItem.DimensionId) : null,
				!string.IsNullOrEmpty(typedDomainItem.TaxonomyId) ? new XAttribute("taxonomyId", typedDomainItem.TaxonomyId) : null,
				!string.IsNullOrEmpty(typedDomainItem.DisplayName) ? new XAttribute("displayName", typedDomainItem.DisplayName) : null,
				!string.IsNullOrEmpty(typedDomainItem.ElementName) ? new XAttribute("elementName", typedDomainItem.ElementName) : null,
				!string.IsNullOrEmpty(typedDomainItem.ElementValue) ? new XAttribute("elementValue", typedDomainItem.ElementValue) : null
			);

			// The TableCellCodes child is added only when there is at least one code, so an item
			// without codes has no such element.
			if (typedDomainItem.TableCellCodes.Any())
			{
				typedDomainItemElement.Add(WriteTypedDomainItemsCellCodes(typedDomainItem.TableCellCodes));
			}

			WriteTimeStamp(typedDomainItem, typedDomainItemElement);

			// Adding attributes after a child element is fine because XElement keeps attributes
			// apart from child nodes. maxOccurs and minOccurs are always written.
			typedDomainItemElement.Add(new XAttribute("maxOccurs", typedDomainItem.MaxOccurs));
			typedDomainItemElement.Add(new XAttribute("minOccurs", typedDomainItem.MinOccurs));

			if (typedDomainItem.TypeDefinition != null)
			{
				typedDomainItemElement.Add(_xbrlCustomTypeSerializer.ToXElement(typedDomainItem.TypeDefinition));
			}

			// Sub-items are appended after this item's own children, in the Items order.
			typedDomainItem.Items.ForEach(subItem => { typedDomainItemElement.Add(GetXElementForTypedDomainItem(subItem)); });

			return typedDomainItemElement;
		}

		/// <summary>
		/// Wraps each code in a TableCellCode element under one TableCellCodes parent, keeping the
		/// input order.
		/// </summary>
		private static XElement WriteTypedDomainItemsCellCodes(IEnumerable<TableCellCode> tableCellCodes)
		{
			var xelementTableCellCodes = new XElement("TableCellCodes");
			foreach (var cellCode in tableCellCodes)
			{
				xelementTableCellCodes.Add(WriteTypedDomainItemsCellCode(cellCode));
			}
			return xelementTableCellCodes;
		}

		/// <summary>
		/// TableId and CellCode must be non-null, since XAttribute rejects a null value.
		/// </summary>
		private static XElement WriteTypedDomainItemsCellCode(TableCellCode code)
		{
			var xelementTableCellCode = new XElement("TableCellCode");
			xelementTableCellCode.Add(new XAttribute("tableId", code.TableId));
			xelementTableCellCode.Add(new XAttribute("cellCode", code.CellCode));
			return xelementTableCellCode;
		}

		/// <summary>
		/// Shared by mapping tables and typed domain items: the TimeStamp attribute is added only
		/// when a timestamp exists, and XAttribute formats the value itself.
		/// </summary>
		private static void WriteTimeStamp(IVersionable versionable, XElement xmlElement)
		{
			if (!versionable.TimeStamp.HasValue)
			{
				return;
			}
			xmlElement.Add(new XAttribute("TimeStamp", versionable.TimeStamp.Value));
		}

		/// <summary>
		/// Converts mapped entries one by one in list order; an empty list yields an empty list,
		/// which leaves MappedValues empty.
		/// </summary>
		private List<XElement> GetMappedValuesXElementList(List<MappingEntry> list)
		{
			var returnValue = new List<XElement>();
			list.ForEach(
				mappingEntry => returnValue.Add(GetXElementForMappingEntry(mappingEntry)));
			return returnValue;
		}

		/// <summary>
		/// Each entry records its own id, its column, its value and the root column entry it maps
		/// from; all four must be non-null for XAttribute.
		/// </summary>
		private XElement GetXElementForMappingEntry(MappingEntry mappingEntry)
		{
			var xelementMappingEntry = new XElement("MappingEntry");
			xelementMappingEntry.Add(new XAttribute("uniqueId", mappingEntry.UniqueId));
			xelementMappingEntry.Add(new XAttribute("columnId", mappingEntry.ColumnId));
			xelementMappingEntry.Add(new XAttribute("value", mappingEntry.MappedValue));
			xelementMappingEntry.Add(new XAttribute("rootColumnId", mappingEntry.RootColumnEntryId));
			return xelementMappingEntry;
		}

		/// <summary>
		/// Same list-in-order conversion as for mapped values, applied to mapping columns.
		/// </summary>
		private static List<XElement> GetMappingColumnXElementList(List<MappingColumn> list)
		{
			var returnValue = new List<XElement>();
			list.ForEach(
				mappingColumn => returnValue.Add(GetXElementForMappingColumn(mappingColumn)));
			return returnValue;
		}

		/// <summary>
		/// Same list-in-order conversion, applied to the root data entries.
		/// </summary>
		private static List<XElement> GetDataEntryXElementList(List<DataEntry> list)
		{
			var returnValue = new List<XElement>();
			list.ForEach(
				dataEntry => returnValue.Add(GetXElementForDataEntry(dataEntry)));
			return returnValue;
		}

		/// <summary>
		/// Like a mapping entry but without rootColumnId, because root data entries are not tied to
		/// another root entry.
		/// </summary>
		private static XElement GetXElementForDataEntry(DataEntry dataEntry)
		{
			var xelementDataEntry = new XElement("DataEntry");
			xelementDataEntry.Add(new XAttribute("uniqueId", dataEntry.UniqueId));
			xelementDataEntry.Add(new XAttribute("columnId", dataEntry.ColumnId));
			xelementDataEntry.Add(new XAttribute("value", dataEntry.MappedValue));
			return xelementDataEntry;
		}

		/// <summary>
		/// Used both for the single RootColumn and for each entry of Columns, so both are saved in
		/// the same shape.
		/// </summary>
		private static XElement GetXElementForMappingColumn(MappingColumn mappingColumn)
		{
			var xelementMappingColumn = new XElement("MappingColumn");
			xelementMappingColumn.Add(new XAttribute("uniqueId", mappingColumn.UniqueId));
			xelementMappingColumn.Add(new XAttribute("headerText", mappingColumn.HeaderText));
			xelementMappingColumn.Add(new XAttribute("isDeletable", mappingColumn.IsDeletable.ToString()));
			return xelementMappingColumn;
		}

		/// <summary>
		/// The true argument allows overwriting an existing file at the destination.
		/// </summary>
		private static void CopyFromTempFileToFinalDestination(string tempFilePath, string destinationPath)
		{
			File.Copy(tempFilePath, destinationPath, true);
		}

		/// <summary>
		/// Adds one ".docx" entry per segment, named by its segment id, then saves the archive.
		/// With DotNetZip, a content delegate passed to AddEntry runs when Save writes the archive,
		/// so each segment's document server stays captured until Save and is written then.
		/// </summary>
		private void WriteDocumentSegments(IDocumentSegmentsContainer document, ZipFile zip)
		{
			// Clearing the archive password before the entries are added means these entries get
			// no zip-level password; each segment document is instead saved with the encryption
			// settings passed to SaveDocument.
			zip.Password = null;
			// Zip64 extensions are used only when the archive's sizes require them.
			zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
			foreach (var segment in document.DocumentSegments.GetAllSegments())
			{
				// A fresh document server per segment, so each deferred save delegate holds its
				// own copy of the content.
				var documentServer = _documentFactory.CreateDocumentServer();
				// Only the current segment, the one open in the editor, is cloned through Invoke;
				// the other segments are cloned directly.
				if (segment.SegmentId == document.CurrentSegment.SegmentId)
				{
					_context.Invoke(() => _documentFactory.CloneDocument(segment.NewContent, documentServer.Document));
				}
				else
				{
					_documentFactory.CloneDocument(segment.NewContent, documentServer.Document);
				}
				// Fields are updated on the clone before saving, so the stored field results match
				// the content at save time.
				documentServer.Document.UpdateAllFields(Option<bool>.None());
				// The entry name is the segment id plus ".docx". The stream is written in Open XML
				// format with the given encryption settings once the archive is saved.
				zip.AddEntry($"{segment.SegmentId}.docx", (_, stream) => documentServer.SaveDocument(stream, DocumentFormat.OpenXml,
					 new EncryptionSettings("SEGMENT_ENCRYPTION_PASSWORD")));
			}
			// Writes the archive, running every deferred segment delegate added above.
			zip.Save();
		}
    }
}
