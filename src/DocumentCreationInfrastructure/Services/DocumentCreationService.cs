/*
 * Builds a new report document from a template and the choices held in a DocumentInformation.
 * GetNewDocumentFromTemplate loads the template through the document service and turns it into an
 * unsaved report. The Fill methods then change that same document in place, applying template
 * links, main properties, author settings, periods, entities and table styling. GetAuthorSettings
 * builds a settings object from a clone of the injected defaults, and FillDocumentFromTemplate
 * uses its scales to move numeric tags off the template's default scales. The injected author
 * settings supply the clone basis and the default font, while table styling comes from the
 * application's Settings.Default values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Common.Extensions;
using Common.Helpers;
using Common.Properties;
using DocumentCreationInfrastructure.Contracts;
using DocumentCreationInfrastructure.Contracts.Models;
using Data;
using Data.Enums;
using Data.Interfaces;
using EnsureThat;
using Services;
using Services.Contracts;
using Services.Contracts.Validation;
using Services.Interfaces;

namespace DocumentCreationInfrastructure.Services
{
    /// <summary>
    /// Holds no state beyond its injected services, so calls on one instance share only what those
    /// services hold, such as the currency list that GetAuthorSettings flags.
    /// </summary>
    internal sealed class DocumentCreationService : IDocumentCreationService
    {
        private readonly IAuthorSettingsFactory _authorSettingsFactory;
        /// <summary>
        /// Application-wide author settings: the basis cloned by GetAuthorSettings and the source
        /// of the default font and size copied by FillDocumentAuthorSettings; this class reads it
        /// but never assigns its properties directly.
        /// </summary>
        private readonly IAuthorSettings _authorSettings;
        private readonly IValidationService _validationService;
        private readonly IDefaultValuesService _defaultValuesService;
        private readonly IRatDocumentService _documentService;

        public DocumentCreationService(
            IAuthorSettingsFactory authorSettingsFactory,
            IAuthorSettings authorSettings,
            IValidationService validationService,
            IDefaultValuesService defaultValuesService,
            IRatDocumentService documentService)
        {
            // Every dependency is checked before any field is set, so a null argument fails
            // construction with EnsureThat's exception rather than failing later inside a Fill
            // method.
            Ensure.That(authorSettingsFactory, nameof(authorSettingsFactory)).IsNotNull();
            Ensure.That(authorSettings, nameof(authorSettings)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(defaultValuesService, nameof(defaultValuesService)).IsNotNull();
            Ensure.That(documentService, nameof(documentService)).IsNotNull();

            _authorSettingsFactory = authorSettingsFactory;
            _authorSettings = authorSettings;
            _validationService = validationService;
            _defaultValuesService = defaultValuesService;
            _documentService = documentService;
        }

        /// <summary>
        /// Loads the whole template document and reuses it as the new report; the caller receives
        /// the loaded object itself, already retyped, and must still run the Fill methods to apply
        /// the user's choices.
        /// </summary>
        public IRatDocument GetNewDocumentFromTemplate(string templatePath, IScale destinationScale, IScale sourceScale)
        {
            Ensure.That(templatePath, nameof(templatePath)).IsNotNullOrWhiteSpace();
            Ensure.That(destinationScale, nameof(destinationScale)).IsNotNull();
            Ensure.That(sourceScale, nameof(sourceScale)).IsNotNull();

            var newDocument = _documentService.OpenExistingDocument(templatePath, RatDocumentDataBundle.WholeDocument, true);

            // An empty FilePath leaves the new report without the template's location, and the
            // Report type replaces whatever type the template file carried.
            newDocument.FilePath = string.Empty;
            newDocument.Type = DocumentType.Report;

            // The scales on the newly loaded document are now from the template. If the selected destination
            // scale or source scale are different, we have to set a flag on the document so that, on next
            // tag load in the client, the inline tag records are updated to reflect the new settings.
            if (newDocument.AuthorSettings.DefaultDestinationScale.Value != destinationScale.Value ||
                newDocument.AuthorSettings.DefaultSourceDataScale.Value != sourceScale.Value)
            {
                // The template's scale settings stay on the document here;
                // FillDocumentFromTemplate later compares against them, so they must not be
                // overwritten before it runs.
                newDocument.RequiresAllInlineTagsUpdateOnLoad = true;
            }

            return newDocument;
        }

        /// <summary>
        /// Links the new document to its template by id and by file name only:
        /// System.IO.Path.GetFileName drops the folders, so a path ending in folder\name.ext is
        /// stored as name.ext.
        /// </summary>
        public void FillTemplateRelationshipInformation(IRatDocument newDocument, IRatDocument template)
        {
            Ensure.That(newDocument, nameof(newDocument)).IsNotNull();
            Ensure.That(template, nameof(template)).IsNotNull();

            newDocument.TemplateReferenceId = template.TemplateId;
            newDocument.TemplateReferencePath = System.IO.Path.GetFileName(template.FilePath);
        }

        /// <summary>
        /// Copies the title, report date, periods mode, frequency and comparative count straight
        /// from the user's choices, replacing any values loaded from the template.
        /// </summary>
        public void FillDocumentMainProperties(DocumentInformation documentInformation, IRatDocument newDocument)
        {
            Ensure.That(documentInformation, nameof(documentInformation)).IsNotNull();
            Ensure.That(newDocument, nameof(newDocument)).IsNotNull();
            
            newDocument.Title = documentInformation.ReportName;
            newDocument.ReportDate = documentInformation.ReportDate;
            newDocument.PeriodsMode = documentInformation.PeriodsMode;
            newDocument.Frequency = documentInformation.Frequency;
            newDocument.ComparativePeriodsCount = documentInformation.ComparativePeriodsCount;
        }

        /// <summary>
        /// Writes the user's scales, currency, totals automation, reporting framework and statement
        /// choices onto the document's own AuthorSettings; the font and font size come from the
        /// injected application settings instead. Running this before FillDocumentFromTemplate
        /// makes that method see matching scales and skip the tag revision.
        /// </summary>
        public void FillDocumentAuthorSettings(DocumentInformation documentInformation, IRatDocument newDocument)
        {
            Ensure.That(documentInformation, nameof(documentInformation)).IsNotNull();
            Ensure.That(newDocument, nameof(newDocument)).IsNotNull();

            newDocument.AuthorSettings.DefaultDestinationScale = documentInformation.DestinationScale;
            newDocument.AuthorSettings.DefaultSourceDataScale = documentInformation.SourceScale;
            newDocument.AuthorSettings.DefaultCurrencyUnit = documentInformation.CurrencyUnit;
            newDocument.AuthorSettings.ShouldAutomateTemplateTotalsAndSubtotals = documentInformation.ShouldAutomateTemplateTotalsAndSubtotals;
            newDocument.AuthorSettings.DefaultFont = _authorSettings.DefaultFont;
            newDocument.AuthorSettings.DefaultFontSize = _authorSettings.DefaultFontSize;
            newDocument.AuthorSettings.IsXbrlOutputRequired = documentInformation.IsXbrlOutputRequired;
            newDocument.AuthorSettings.DefaultAuthority = documentInformation.AuthorityId;
            newDocument.AuthorSettings.DefaultJurisdiction = documentInformation.JurisdictionId;
            newDocument.AuthorSettings.TaxonomyExtensionUri = documentInformation.TaxonomyExtensionUri;
            newDocument.AuthorSettings.IsProfitOrLossFunction = documentInformation.IsProfitOrLossFunction;
            newDocument.AuthorSettings.IsOtherComprehensiveIncomeNetOfTax = documentInformation.IsOtherComprehensiveIncomeNetOfTax;
            newDocument.AuthorSettings.IsStatementOfCashFlowsDirect = documentInformation.IsStatementOfCashFlowsDirect;
            newDocument.AuthorSettings.IsStatementOfFinancialPositionCurrentNonCurrent = documentInformation.IsStatementOfFinancialPositionCurrentNonCurrent;
            newDocument.AuthorSettings.IsStatementOfProfitAndLossDisclosedSeparately = documentInformation.IsStatementOfProfitAndLossDisclosedSeparately;
        }

        /// <summary>
        /// Applies the template-related edits: the template link, the default entity's details and,
        /// when the scale defaults change, the numeric tags that used the old defaults. It calls
        /// GetAuthorSettings only to learn the new scales, which also flags the selected currency
        /// in the default values list.
        /// </summary>
        public void FillDocumentFromTemplate(DocumentInformation documentInformation, IRatDocument newDocument)
        {
            Ensure.That(documentInformation, nameof(documentInformation)).IsNotNull();
            Ensure.That(newDocument, nameof(newDocument)).IsNotNull();
            
            FillTemplateRelationshipInformation(newDocument, documentInformation.Template);
            var authorSettings = GetAuthorSettings(documentInformation);

            // Only the first entity marked IsDefault is updated; with none, the user's entity
            // details are not applied by this method.
            var defaultEntity = newDocument.Entities.FirstOrDefault(entity => entity.IsDefault);

            if (defaultEntity != null)
            {
                defaultEntity.Name = documentInformation.EntityName;
                defaultEntity.EntityIdentifier = documentInformation.EntityIdentifier;
                defaultEntity.Scheme = documentInformation.Scheme;
                defaultEntity.CountryOfIncorporation = documentInformation.Country;
            }
            
            // Revise any tags that were using the previous document default scale settings if the document settings
            // changed between load of the template and this point in time.

            if (newDocument.AuthorSettings.DefaultDestinationScale.Value == authorSettings.DefaultDestinationScale.Value &&
                newDocument.AuthorSettings.DefaultSourceDataScale.Value == authorSettings.DefaultSourceDataScale.Value)
            {
                // Equal destination and source scale values mean no tag can refer to an outdated
                // default, so nothing is revised.
                return;
            }

            // The old defaults are captured before any tag changes; this method never updates the
            // document's AuthorSettings, so the values stay the same throughout the loop.
            var oldDefaultDestinationScaleValue = newDocument.AuthorSettings.DefaultDestinationScale.Value;
            var oldDefaultSourceScaleValue = newDocument.AuthorSettings.DefaultSourceDataScale.Value;

            // The query is lazy: GetTagDataType runs for each anchor as the foreach reaches it,
            // and anchors without Data or with a non-numeric type are skipped.
            var tagsUsingDefaultDestinationScale =
                newDocument
                    .TagAnchors
                    .Items
                    .Where(ta => ta.Data != null
                                 && _validationService.GetTagDataType(ta.Data.Type) == DataType.Numeric);

            // Each scale is checked on its own. Example: with old defaults A (destination) and S
            // (source) and new defaults B and T, a tag with destination A and source U ends with
            // destination B and source U; a tag at neither old value keeps both.
            foreach (var tag in tagsUsingDefaultDestinationScale)
            {
                if (tag.Data.DestinationScale?.Value == oldDefaultDestinationScaleValue)
                {
                    tag.Data.DestinationScale = authorSettings.DefaultDestinationScale;
                }

                if (tag.Data.SourceScale?.Value == oldDefaultSourceScaleValue)
                {
                    tag.Data.SourceScale = authorSettings.DefaultSourceDataScale;
                }
            }
        }

        /// <summary>
        /// Returns a settings object built on the factory's clone of the injected defaults, with
        /// the user's choices written over it; font settings are not touched, so they keep the
        /// cloned values. The currency step's First throws InvalidOperationException when no
        /// currency in the default values list has a numerator equal to the chosen unit, and the
        /// flag it sets stays on that shared list item after this call.
        /// </summary>
        public IAuthorSettings GetAuthorSettings(DocumentInformation documentInformation)
        {
            Ensure.That(documentInformation, nameof(documentInformation)).IsNotNull();
            
            // Reload a document specific author settings object, filling it with the default values.
            // We then override it will all the new document information.

            var settings = _authorSettingsFactory.Clone(_authorSettings);

            settings.DefaultDestinationScale = documentInformation.DestinationScale;
            settings.DefaultSourceDataScale = documentInformation.SourceScale;
            settings.DefaultCurrencyUnit = documentInformation.CurrencyUnit;
            settings.ShouldAutomateTemplateTotalsAndSubtotals = documentInformation.ShouldAutomateTemplateTotalsAndSubtotals;

            // Mark the selected currency we were using as in-active so it is included in the currency list in the
            // author settings list. If this was not done, the selected item would not show as selected.

            _defaultValuesService.GetCurrencies()
                .Where(c => c.Currency != null)
                .First(c => c.Currency.Numerator.Value == settings.DefaultCurrencyUnit)
                .Currency.Numerator.InActiveList = true;

            // Load the taxonomy info related to the reporting framework the user selected in 'New Document'.

            settings.IsXbrlOutputRequired = documentInformation.IsXbrlOutputRequired;
            settings.DefaultJurisdiction = documentInformation.JurisdictionId;
            settings.DefaultAuthority = documentInformation.AuthorityId;
            settings.TaxonomyExtensionUri = documentInformation.TaxonomyExtensionUri;
            settings.IsStatementOfCashFlowsDirect = documentInformation.IsStatementOfCashFlowsDirect;
            settings.IsStatementOfFinancialPositionCurrentNonCurrent = documentInformation.IsStatementOfFinancialPositionCurrentNonCurrent;
            settings.IsProfitOrLossFunction = documentInformation.IsProfitOrLossFunction;
            settings.IsOtherComprehensiveIncomeNetOfTax = documentInformation.IsOtherComprehensiveIncomeNetOfTax;
            settings.IsStatementOfProfitAndLossDisclosedSeparately = documentInformation.IsStatementOfProfitAndLossDisclosedSeparately;

            // The returned object is not attached to any document; FillDocumentFromTemplate reads
            // only its two scale values.
            return settings;
        }

        /// <summary>
        /// Rebuilds the document's periods from scratch: the existing list is cleared and each user
        /// period becomes an opening instant, a closing instant and a duration, three XbrlPeriods
        /// per entry.
        /// </summary>
        public void FillDocumentPeriods(DocumentInformation documentInformation, IRatDocument newDocument)
        {
            Ensure.That(documentInformation, nameof(documentInformation)).IsNotNull();
            Ensure.That(newDocument, nameof(newDocument)).IsNotNull();
            
            newDocument.Periods.Clear();

            // Walks the list backwards, so the last user period is added first. Example: three
            // periods give nine XbrlPeriods, added for index 2, then 1, then 0, so the index-0
            // group, which gets the current category, ends up last in the document's list.
            for (var index = documentInformation.Periods.Count - 1; index >= 0; index--)
            {
                var period = documentInformation.Periods[index];

                var openingPeriod = CreateOpeningPeriod(period);
                var closingPeriod = CreateClosingPeriod(period);
                var durationPeriod = CreateDurationPeriod(period);
                var periods = new System.Collections.Generic.List<XbrlPeriod>()
                {
                    openingPeriod,
                    closingPeriod,
                    durationPeriod
                };

                // The index passed is the position in the user's list, not the order of adding, so
                // index 0 gets the current category despite the reverse walk.
                InitializePeriodCategoryIds(periods, index);
                newDocument.Periods.AddRange(periods);
            }
        }

        /// <summary>
        /// Adds a new default entity built from the user's entity details; existing entities are
        /// neither removed nor unmarked.
        /// </summary>
        public void FillDocumentEntities(DocumentInformation documentInformation, IRatDocument newDocument)
        {
            Ensure.That(documentInformation, nameof(documentInformation)).IsNotNull();
            Ensure.That(newDocument, nameof(newDocument)).IsNotNull();

            newDocument.Entities.Add(new XbrlEntity
            {
                Name = documentInformation.EntityName,
                IsDefault = true,
                EntityIdentifier = documentInformation.EntityIdentifier,
                Scheme = documentInformation.Scheme,
                CountryOfIncorporation = documentInformation.Country
            });
        }

        /// <summary>
        /// Flags units matching the document's default currency, then replaces the document's table
        /// styling with values read from Settings.Default. A stored setting that names no enum
        /// member, or more than one in the Single lookups, throws, and the document's TableSettings
        /// then stay untouched because CopyDataFrom runs last.
        /// </summary>
        public void FillApplicationTableSettings(IRatDocument newDocument)
        {
            Ensure.That(newDocument, nameof(newDocument)).IsNotNull();
            
            /* Author Settings: Units */
            var currencyUnit = newDocument.AuthorSettings.DefaultCurrencyUnit;

            // Every unit whose numerator equals the default currency is flagged, duplicates
            // included; with no match nothing changes.
            foreach (var currencyUnitModel in newDocument.Units.Where(u => u.Numerator.Value == currencyUnit))
            {
                currencyUnitModel.Numerator.InActiveList = true;
            }

            /* Application Settings: Table */
            var tableSettings = new TableSettings();

            // ConvertFromString returns an object; a null result leaves the TableSettings default
            // colour in place, otherwise it is cast to Color and rebuilt from its alpha, red,
            // green and blue channels.
            var headerColor = ColorConverter.ConvertFromString(Settings.Default.ReportStyle_HeaderColor);
            if (headerColor != null)
            {
                var clr = (Color) headerColor;
                tableSettings.HeaderColor = Color.FromArgb(clr.A, clr.R, clr.G, clr.B);
            }

            tableSettings.UseCurrencyScaleHeader = Settings.Default.ReportStyle_UseCurrencyScaleHeader;
            // Matched by the enum member's ToString name, whereas period label style, line span
            // and the line styles below are matched by their EnumHelper.GetDescription text.
            tableSettings.CurrencyScaleOption =
                EnumHelper
                    .AsList<TableHeaderCurrencyScaleEnum>()
                    .Single(s => s.ToString() == Settings.Default.ReportStyle_CurrencyScaleOption);

            tableSettings.CurrencySymbolOrISOOption =
                EnumHelper
                    .AsList<CurrencySymbolOrISOEnum>()
                    .Single(s => s.ToString() == Settings.Default.ReportStyle_CurrencySymbolOrISOOption);

            tableSettings.SeparateRowsForCurrencyAndScale = Settings.Default.ReportStyle_SeparateRowsForCurrencyAndScale;
            tableSettings.PeriodLabelStyle =
                EnumHelper
                    .AsList<QuickTablePeriodLabelStyle>()
                    .Single(ls => EnumHelper.GetDescription(ls) == Settings.Default.ReportStyle_PeriodLabelStyle);

            tableSettings.HeaderTextNoteString = Settings.Default.ReportStyle_HeaderText_Note;
            tableSettings.HeaderTextHundredthOrPercentageString = Settings.Default.ReportStyle_HeaderText_HundredthsOrPercentages;
            tableSettings.HeaderTextAbsoluteString = Settings.Default.ReportStyle_HeaderText_Absolute;
            tableSettings.HeaderTextThousandsString = Settings.Default.ReportStyle_HeaderText_Thousands;
            tableSettings.HeaderTextMillionsString = Settings.Default.ReportStyle_HeaderText_Millions;
            tableSettings.HeaderTextShortScaleBillionsString = Settings.Default.ReportStyle_HeaderText_ShortScaleBillions;
            tableSettings.HeaderTextShortScaleTrillionsString = Settings.Default.ReportStyle_HeaderText_ShortScaleTrillions;

            tableSettings.BlankRowBeforeSubtotal = Settings.Default.ReportStyle_BlankRowBeforeSubtotal;
            tableSettings.BlankRowAfterSubtotal = Settings.Default.ReportStyle_BlankRowAfterSubtotal;
            tableSettings.BlankRowBeforeGrandTotal = Settings.Default.ReportStyle_BlankRowBeforeGrandTotal;
            tableSettings.BlankRowAfterGrandTotal = Settings.Default.ReportStyle_BlankRowAfterGrandTotal;

            tableSettings.NumericColumnWidthInCm = Settings.Default.ReportStyle_NumericColumnWidthInCm;

            var lineColour = ColorConverter.ConvertFromString(Settings.Default.ReportStyle_LineColour);
            if (lineColour != null)
            {
                var clr = (Color) lineColour;
                tableSettings.LineColour = Color.FromArgb(clr.A, clr.R, clr.G, clr.B);
            }

            tableSettings.LineSpan =
                EnumHelper
                    .AsList<QuickTableLineSpan>()
                    .Single(l => EnumHelper.GetDescription(l) == Settings.Default.ReportStyle_LineSpan);

            // Uses First rather than Single: a missing match still throws, but several matches are
            // not rejected and the first in EnumHelper's list wins.
            tableSettings.NoteColumnPosition =
                EnumHelper
                    .AsList<NoteColumnPosition>().First(pos => pos.ToString() == Settings.Default.ReportStyle_NoteColumnPosition);

            tableSettings.Indentation = Settings.Default.Indentation;
            tableSettings.DecimalTabStopIndentation = Settings.Default.DecimalTabStopIndentation;

            tableSettings.SubtotalLineAbove = Settings.Default.ReportStyle_SubtotalLineAbove;
            tableSettings.SubtitalIsItalics = Settings.Default.ReportStyle_SubtitalIsItalics;
            tableSettings.SubtotalIsBold = Settings.Default.ReportStyle_SubtotalIsBold;
            tableSettings.SubtotalLineStyle =
                EnumHelper
                    .AsList<QuickTableLineStyle>()
                    .Single(l => EnumHelper.GetDescription(l) == Settings.Default.ReportStyle_SubtotalLineStyle);

            tableSettings.GrandTotalIsBold = Settings.Default.ReportStyle_GrandTotalIsBold;
            tableSettings.GrandTotalIsItalics = Settings.Default.ReportStyle_GrandTotalIsItalics;
            tableSettings.GrandTotalLineAbove = Settings.Default.ReportStyle_GrandTotalLineAbove;
            tableSettings.GrandTotalLineStyle =
                EnumHelper
                    .AsList<QuickTableLineStyle>()
                    .Single(l => EnumHelper.GetDescription(l) == Settings.Default.ReportStyle_GrandTotalLineStyle);
            
            // The local object is passed to CopyDataFrom rather than assigned, so
            // newDocument.TableSettings keeps referring to the same instance.
            newDocument.TableSettings.CopyDataFrom(tableSettings);
        }


        /// <summary>
        /// The opening instant is dated one day before the period start, so a period starting on
        /// day 1 of a month opens on the last day of the previous month; as an instant it uses
        /// StartDate only.
        /// </summary>
        private static XbrlPeriod CreateOpeningPeriod(Period period)
        {
            return new XbrlPeriod(DefaultIdIfEmpty(period.PeriodOpeningId))
            {
                IsDefault = true,
                Role = TaxonomyData.PeriodRole.StartDate,
                Name = XbrlPeriod.PeriodOpeningName,
                Type = TaxonomyData.Enums.PeriodType.Instant,
                StartDate = period.PeriodStartDate.AddDays(-1)
            };
        }

        /// <summary>
        /// The closing instant uses the period end date, stored in StartDate like the opening
        /// instant.
        /// </summary>
        private static XbrlPeriod CreateClosingPeriod(Period period)
        {
            return new XbrlPeriod(DefaultIdIfEmpty(period.PeriodClosingId))
            {
                IsDefault = true,
                Role = TaxonomyData.PeriodRole.EndDate,
                Name = XbrlPeriod.PeriodClosingName,
                Type = TaxonomyData.Enums.PeriodType.Instant,
                StartDate = period.PeriodEndDate
            };
        }

        /// <summary>
        /// The duration spans the period's own start and end dates and carries no start or end
        /// role.
        /// </summary>
        private static XbrlPeriod CreateDurationPeriod(Period period)
        {
            return new XbrlPeriod(DefaultIdIfEmpty(period.PeriodDurationId))
            {
                IsDefault = true,
                Role = TaxonomyData.PeriodRole.NotApplicable,
                Name = XbrlPeriod.PeriodMovementName,
                Type = TaxonomyData.Enums.PeriodType.Duration,
                StartDate = period.PeriodStartDate,
                EndDate = period.PeriodEndDate
            };
        }

        /// <summary>
        /// Keeps a supplied id; a null, empty or whitespace id is replaced by a fresh GUID string,
        /// so each empty id yields a different value on every call.
        /// </summary>
        private static string DefaultIdIfEmpty(string id)
        {
            return string.IsNullOrWhiteSpace(id) ? Guid.NewGuid().ToString() : id;
        }

        /// <summary>
        /// Sets the presentation group only for the first two user periods: index 0 gets the
        /// current category, index 1 the previous one, and later indexes keep whatever CategoryId
        /// the XbrlPeriod constructor set.
        /// </summary>
        private static void InitializePeriodCategoryIds(IEnumerable<XbrlPeriod> periods, int periodIndex)
        {
            foreach (var period in periods)
            {
                // Presentation group for current instant must use 'current' as  label
                if (periodIndex == 0)
                {
                    period.CategoryId = XbrlPeriod.CurrentPeriodCategoryId;
                }

                // Presentation group for previous instant must use 'previous' as label
                if (periodIndex == 1)
                {
                    period.CategoryId = XbrlPeriod.PreviousPeriodCategoryId;
                }
            }
        }
    }
}
