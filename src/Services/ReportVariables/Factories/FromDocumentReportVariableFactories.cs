/*
 * Six factories each build one report variable from the tracked document: the prior and current
 * period headings, the default entity's identifier and name, the default scale and the default
 * currency. Each passes the source document container and icon provider to its base and receives
 * the document in Initialize, where it sets a display name from resources and a value derived from
 * the document. The period headings also set RootItemID to the matched period's Id, while the four
 * default-value factories override IconSourceReportVariableType with a more general variable type.
 * The heading and entity factories throw when the document lacks the expected period or default
 * entity.
 */
using System;
using System.Linq;

using Data;
using EnsureThat;
using Services.ReportVariables.ValueProviders;
using Services.Properties;

namespace Services.ReportVariables.Factories
{
    /// <summary>
    /// Builds the prior period heading from the default instant period whose category id is 1.
    /// </summary>
    internal sealed class PriorPeriodHeadingReportVariableFactory : FromDocumentReportVariableFactoryBase
    {
        //------------------------------------------------------------------------------------------
        #region Fields

        private readonly IDateValueProvider _dateValueProvider;

        #endregion Fields
        //------------------------------------------------------------------------------------------
        #region Constructors

        public PriorPeriodHeadingReportVariableFactory(IReportVariablesSourceDocumentContainer sourceDocumentContainer, IIconSourceProvider iconSourceProvider, IDateValueProvider dateValueProvider)
            : base(sourceDocumentContainer, iconSourceProvider)
        {
            // A missing date provider is rejected when the factory is built, not later when
            // Initialize formats the heading date.
            Ensure.That(dateValueProvider, "dateValueProvider").IsNotNull();
            _dateValueProvider = dateValueProvider;
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region Methods

        public override ReportVariableType ReportVariableType
        {
            get
            {
                // Each factory reports its own variable type, and the prior and current headings
                // differ here, in their category id and in their resource label.
                return ReportVariableType.PriorPeriodHeading;
            }
        }

        /// <summary>
        /// All four conditions must hold together, so an end-date instant default period with the
        /// current category id is skipped here and is matched by the current heading factory
        /// instead.
        /// </summary>
        protected override void Initialize(ReportVariable reportVariable, IRatDocument document)
        {
            // Single throws if no period or more than one period matches, so the document must
            // hold exactly one default instant period with category id 1.
            var priorPeriod = document.Periods.Single(p => p.Role == TaxonomyData.PeriodRole.EndDate && p.CategoryId == XbrlPeriod.PreviousPeriodCategoryId && p.Type == TaxonomyData.Enums.PeriodType.Instant && p.IsDefault);
            reportVariable.DisplayName = Resources.ReportVariableServicePreviousPeriodHeading;
            // An instant period is read through StartDate here; the label style comes from the
            // document's table settings, so headings match table columns.
            reportVariable.Value = _dateValueProvider.GetFormattedDate(priorPeriod.StartDate, document.TableSettings.PeriodLabelStyle);
            // RootItemID ties the heading to the matched period; the entity, scale and currency
            // factories here set no RootItemID.
            reportVariable.RootItemID = priorPeriod.Id;
        }

        #endregion Methods
        //------------------------------------------------------------------------------------------
    }

    /// <summary>
    /// Builds the current period heading from the default instant period whose category id is 2.
    /// </summary>
    internal sealed class CurrentPeriodHeadingReportVariableFactory : FromDocumentReportVariableFactoryBase
    {
        //------------------------------------------------------------------------------------------
        #region Fields

        private readonly IDateValueProvider _dateValueProvider;

        #endregion Fields
        //------------------------------------------------------------------------------------------
        #region Constructors

        public CurrentPeriodHeadingReportVariableFactory(IReportVariablesSourceDocumentContainer sourceDocumentContainer, IIconSourceProvider iconSourceProvider, IDateValueProvider dateValueProvider)
            : base(sourceDocumentContainer, iconSourceProvider)
        {
            // As in the prior heading factory, a null date provider fails at construction.
            Ensure.That(dateValueProvider, "dateValueProvider").IsNotNull();
            _dateValueProvider = dateValueProvider;
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region Methods

        public override ReportVariableType ReportVariableType
        {
            get
            {
                return ReportVariableType.CurrentPeriodHeading;
            }
        }

        /// <summary>
        /// For example, a document whose only default end-date instant periods have category ids 1
        /// and 2 gives one match here and one in the prior heading factory, and neither call
        /// throws.
        /// </summary>
        protected override void Initialize(ReportVariable reportVariable, IRatDocument document)
        {
            // Same exactly-one rule as the prior heading, but for category id 2; Single throws on
            // zero or several matches.
            var currentPeriod = document.Periods.Single(p => p.Role == TaxonomyData.PeriodRole.EndDate && p.CategoryId == XbrlPeriod.CurrentPeriodCategoryId && p.Type == TaxonomyData.Enums.PeriodType.Instant && p.IsDefault);
            reportVariable.DisplayName = Resources.ReportVariableServiceCurrentPeriodHeading;
            // Both headings take the same PeriodLabelStyle from the document's table settings, so
            // they share one date format when they are created.
            reportVariable.Value = _dateValueProvider.GetFormattedDate(currentPeriod.StartDate, document.TableSettings.PeriodLabelStyle);
            // The Id of the current period, not the prior one, becomes the root item of this
            // variable.
            reportVariable.RootItemID = currentPeriod.Id;
        }

        #endregion Methods
        //------------------------------------------------------------------------------------------
    }

    /// <summary>
    /// Identifier of the document's default entity, shown with the generic entity identifier icon.
    /// </summary>
    internal sealed class DefaultEntityIdentifierReportVariableFactory : FromDocumentReportVariableFactoryBase
    {
        //------------------------------------------------------------------------------------------
        #region Constructors

        public DefaultEntityIdentifierReportVariableFactory(IReportVariablesSourceDocumentContainer sourceDocumentContainer, IIconSourceProvider iconSourceProvider)
            : base(sourceDocumentContainer, iconSourceProvider)
        {
            // Nothing to do.
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region ReportVariableFactoryBase Overrides

        public override ReportVariableType ReportVariableType
        {
            get
            {
                // The default entity identifier has its own variable type, apart from
                // EntityIdentifier, which is used only for the icon.
                return ReportVariableType.DefaultReportEntityIdentifier;
            }
        }

        /// <summary>
        /// Overriding this makes the icon follow the general entity identifier type rather than the
        /// default-specific type above.
        /// </summary>
        protected override ReportVariableType IconSourceReportVariableType
        {
            get
            {
                return ReportVariableType.EntityIdentifier;
            }
        }

        protected override void Initialize(ReportVariable reportVariable, IRatDocument document)
        {
            // First throws when no entity is marked default; if several are, the first in
            // collection order wins.
            var defaultEntity = document.Entities.First(e => e.IsDefault);
            // The label is a fixed resource string, the same for every document, unlike the
            // per-unit currency label, which adds the unit name.
            reportVariable.DisplayName = Resources.ReportVariableServiceDefaultEntityIdentifier;
            // The stored identifier string is used as it is, with no formatting provider involved.
            reportVariable.Value = defaultEntity.EntityIdentifier;
        }

        #endregion ReportVariableFactoryBase Overrides
        //------------------------------------------------------------------------------------------
    }

    /// <summary>
    /// Name of the document's default entity, shown with the generic entity name icon.
    /// </summary>
    internal sealed class DefaultEntityNameReportVariableFactory : FromDocumentReportVariableFactoryBase
    {
        //------------------------------------------------------------------------------------------
        #region Constructors

        public DefaultEntityNameReportVariableFactory(IReportVariablesSourceDocumentContainer sourceDocumentContainer, IIconSourceProvider iconSourceProvider)
            : base(sourceDocumentContainer, iconSourceProvider)
        {
            // Nothing to do.
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region ReportVariableFactoryBase Overrides

        public override ReportVariableType ReportVariableType
        {
            get
            {
                // The default entity name has its own variable type, apart from EntityName, which
                // serves only the icon.
                return ReportVariableType.DefaultReportEntityName;
            }
        }

        /// <summary>
        /// The icon follows the general entity name type, so it matches the icon of name variables.
        /// </summary>
        protected override ReportVariableType IconSourceReportVariableType
        {
            get
            {
                return ReportVariableType.EntityName;
            }
        }

        /// <summary>
        /// The same entity search as in the identifier factory, so both variables describe the same
        /// entity as long as the entity collection and its IsDefault flags stay unchanged.
        /// </summary>
        protected override void Initialize(ReportVariable reportVariable, IRatDocument document)
        {
            // First throws when no entity is marked default; with several defaults the first in
            // collection order is used.
            var defaultEntity = document.Entities.First(e => e.IsDefault);
            reportVariable.DisplayName = Resources.ReportVariableServiceDefaultEntityName;
            // The raw Name of the entity becomes the value; nothing else is added to it.
            reportVariable.Value = defaultEntity.Name;
        }

        #endregion ReportVariableFactoryBase Overrides
        //------------------------------------------------------------------------------------------
    }

    /// <summary>
    /// The value is the author-selected default destination scale, rendered as table header text.
    /// </summary>
    internal sealed class DefaultScaleReportVariableFactory : FromDocumentReportVariableFactoryBase
    {
        //------------------------------------------------------------------------------------------
        #region Fields

        private readonly IScaleValueProvider _scaleValueProvider;

        #endregion Fields
        //------------------------------------------------------------------------------------------
        #region Constructors

        public DefaultScaleReportVariableFactory(IReportVariablesSourceDocumentContainer sourceDocumentContainer, IIconSourceProvider iconSourceProvider,
            IScaleValueProvider scaleValueProvider)
            : base(sourceDocumentContainer, iconSourceProvider)
        {
            // A null scale provider is rejected here, before Initialize would need it.
            Ensure.That(scaleValueProvider, "scaleValueProvider").IsNotNull();
            _scaleValueProvider = scaleValueProvider;
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region ReportVariableFactoryBase Overrides

        public override ReportVariableType ReportVariableType
        {
            get
            {
                // AuthorSettingsChangeTracker finds the variable it updates by this exact type, so
                // a variable created under any other type would keep its first scale value.
                return ReportVariableType.DefaultReportScale;
            }
        }

        /// <summary>
        /// The scale icon is used instead of one for the default-specific type.
        /// </summary>
        protected override ReportVariableType IconSourceReportVariableType
        {
            get
            {
                return ReportVariableType.Scale;
            }
        }

        /// <summary>
        /// The scale is read from AuthorSettings.DefaultDestinationScale, the same property that
        /// the change tracker reads when it refreshes the value.
        /// </summary>
        protected override void Initialize(ReportVariable reportVariable, IRatDocument document)
        {
            reportVariable.DisplayName = Resources.ReportVariableServiceDefaultScale;
            // Kept current afterwards by AuthorSettingsChangeTracker when DefaultDestinationScale
            // changes.
            reportVariable.Value = _scaleValueProvider.GetScaleValue(document.AuthorSettings.DefaultDestinationScale, document);
        }

        #endregion ReportVariableFactoryBase Overrides
        //------------------------------------------------------------------------------------------
    }

    /// <summary>
    /// The value is the document's default currency; kept current by AuthorSettingsChangeTracker
    /// when DefaultCurrencyUnit changes.
    /// </summary>
    internal sealed class DefaultCurrencyUnitReportVariableFactory : FromDocumentReportVariableFactoryBase
    {
        //------------------------------------------------------------------------------------------
        #region Fields

        private readonly ICurrencyValueProvider _currencyValueProvider;

        #endregion Fields
        //------------------------------------------------------------------------------------------
        #region Constructors

        public DefaultCurrencyUnitReportVariableFactory(IReportVariablesSourceDocumentContainer sourceDocumentContainer, IIconSourceProvider iconSourceProvider,
            ICurrencyValueProvider currencyValueProvider)
            : base(sourceDocumentContainer, iconSourceProvider)
        {
            // A null currency provider fails at construction, as in the other factories here.
            Ensure.That(currencyValueProvider, "currencyValueProvider").IsNotNull();
            _currencyValueProvider = currencyValueProvider;
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region ReportVariableFactoryBase Overrides

        public override ReportVariableType ReportVariableType
        {
            get
            {
                // AuthorSettingsChangeTracker updates every variable of this type when
                // DefaultCurrencyUnit changes, so this type is what keeps the value current.
                return ReportVariableType.DefaultReportCurrency;
            }
        }

        /// <summary>
        /// Unit is the variable type that CurrencyUnitReportVariableFactory reports, so the default
        /// currency and the per-unit currency variables share one icon.
        /// </summary>
        protected override ReportVariableType IconSourceReportVariableType
        {
            get
            {
                return ReportVariableType.Unit;
            }
        }

        protected override void Initialize(ReportVariable reportVariable, IRatDocument document)
        {
            reportVariable.DisplayName = Resources.ReportVariableServiceDefaultCurrency;
            // DefaultCurrency is taken from the document itself and not from AuthorSettings; the
            // change tracker reads this same property, so creating and refreshing the variable
            // both give the same currency value.
            reportVariable.Value = _currencyValueProvider.GetCurrencyValue(document.DefaultCurrency, document);
        }

        #endregion ReportVariableFactoryBase Overrides
        //------------------------------------------------------------------------------------------
    }
}
