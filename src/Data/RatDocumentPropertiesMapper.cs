/*
 * Copies the document-level properties of a source document onto a destination. Scalar settings
 * are assigned directly, and the author and table settings are cloned when present. The context,
 * entity, period, unit and namespace lists are cloned and appended to whatever the destination
 * already holds.
 */
#region Using Directives

using Common;
using Common.Extensions;
using Data.Interfaces;
using EnsureThat;

#endregion

namespace Data
{
    internal sealed class RatDocumentPropertiesMapper : IRatDocumentPropertiesMapper
    {
        private readonly IAuthorSettingsFactory _authorSettingsFactory;

        public RatDocumentPropertiesMapper(IAuthorSettingsFactory authorSettingsFactory)
        {
            #region Validation

            Ensure.That(authorSettingsFactory, "authorSettingsFactory").IsNotNull();

            #endregion

            _authorSettingsFactory = authorSettingsFactory;
        }

        #region IRatDocumentMapper Implementation

        public void Map(IRatDocument source, IRatDocument destination)
        {
            #region Validation

            // Both documents are checked before any property is written, so a null argument
            // changes nothing.
            Ensure.That(source, "source").IsNotNull();
            Ensure.That(destination, "destination").IsNotNull();

            #endregion

            destination.FilePath = source.FilePath;
            destination.Title = source.Title;
            destination.Type = source.Type;
            destination.IsDPMDocument = source.IsDPMDocument;
            destination.TemplateId = source.TemplateId;
            destination.TemplateReferenceId = source.TemplateReferenceId;
            destination.TemplateReferencePath = source.TemplateReferencePath;
            destination.ReportDate = source.ReportDate;
            destination.FormatCulture = source.FormatCulture;
            destination.PeriodsMode = source.PeriodsMode;
            destination.Frequency = source.Frequency;
            destination.ComparativePeriodsCount = source.ComparativePeriodsCount;
            destination.TableRulesExclusionList = source.TableRulesExclusionList;
            destination.FixedFormatTaxonomyParsingVersion = source.FixedFormatTaxonomyParsingVersion;
            // The dirty flag is taken from the source, so the copy reports the same unsaved state.
            destination.IsDirty = source.IsDirty;
            destination.IsRefreshLinksSuccessful = source.IsRefreshLinksSuccessful;
            destination.IsTrackChangesOn = source.IsTrackChangesOn;
            // A null source value stays null in the destination instead of reaching the factory or
            // Clone.
            destination.AuthorSettings = source.AuthorSettings == null ? null : _authorSettingsFactory.Clone(source.AuthorSettings);
            destination.TableSettings = source.TableSettings == null ? null: (ITableSettings)source.TableSettings.Clone();
            destination.Contexts.AddRange(source.Contexts.Clone());
            destination.Entities.AddRange(source.Entities.Clone());
            destination.Periods.AddRange(source.Periods.Clone());
            destination.Units.AddRange(source.Units.Clone());
            destination.XmlNamespaces.AddRange(source.XmlNamespaces.Clone());
            // Filing indicators are appended as they are, without a Clone call.
            destination.PositiveFilingIndicators.AddRange(source.PositiveFilingIndicators);
            destination.NegativeFilingIndicators.AddRange(source.NegativeFilingIndicators);
            // The lock flag is copied last, after every other property and list has been set.
            destination.IsLocked = source.IsLocked;
        }

        #endregion
    }
}
