/*
 * Builds the report variables for the loaded document and serves them sorted by type or as a
 * hierarchy. LoadDocument replaces the source document, moves the change tracker from the old
 * document to the new one and fills the variable container from the document's entities, periods,
 * currency units and headings plus fixed scale and default variables. DPM documents and null get
 * no variables and no tracking. GetReportVariables copies the container, can append a manual entry
 * and sorts by type. Refresh requests are handed to each adaptor, and their results are joined.
 */
using EnsureThat;
using Services.Contracts.ReportVariables;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Common.Helpers;
using Data;
using Data.Enums;
using Services.Interfaces;
using TaxonomyData;
using TaxonomyData.Enums;

namespace Services.ReportVariables
{
    internal sealed class ReportVariableService : IReportVariableService
    {
        private readonly IReportVariablesSourceDocumentContainer _sourceDocumentContainer;
        private readonly IReportVariablesContainer _reportVariablesContainer;
        private readonly IReportVariablesFactory _reportVariablesFactory;
        private readonly IReportVariablesChangeTracker _reportVariablesChangeTracker;
        private readonly IReportVariablesHierarchyBuilder _hierarchyBuilder;
        private readonly IReportVariablesChangeTrackingSettings _changeTrackingSettings;

        public ReportVariableService(IReportVariablesSourceDocumentContainer sourceDocumentContainer,
            IReportVariablesContainer reportVariablesContainer,
            IReportVariablesFactory reportVariablesFactory, IReportVariablesChangeTracker reportVariablesChangeTracker,
            IReportVariablesHierarchyBuilder hierarchyBuilder, IReportVariablesChangeTrackingSettings changeTrackingSettings)
        {
            Ensure.That(sourceDocumentContainer, nameof(sourceDocumentContainer)).IsNotNull();
            Ensure.That(reportVariablesContainer, nameof(reportVariablesContainer)).IsNotNull();
            Ensure.That(reportVariablesFactory, nameof(reportVariablesFactory)).IsNotNull();
            Ensure.That(reportVariablesChangeTracker, nameof(reportVariablesChangeTracker)).IsNotNull();
            Ensure.That(hierarchyBuilder, nameof(hierarchyBuilder)).IsNotNull();
            Ensure.That(changeTrackingSettings, nameof(changeTrackingSettings)).IsNotNull();
            _sourceDocumentContainer = sourceDocumentContainer;
            _reportVariablesContainer = reportVariablesContainer;
            _reportVariablesFactory = reportVariablesFactory;
            _reportVariablesChangeTracker = reportVariablesChangeTracker;
            _hierarchyBuilder = hierarchyBuilder;
            _changeTrackingSettings = changeTrackingSettings;
        }

        /// <summary>
        /// The flag lives in the injected settings object, not in this service.
        /// </summary>
        public bool ShouldSuppressReportVariableChangedEvent
        {
            get { return _changeTrackingSettings.IsChangeTrackingSuppressed; }
            set { _changeTrackingSettings.IsChangeTrackingSuppressed = value; }
        }

        public void LoadDocument(IRatDocument document)
        {
            // The container is cleared before anything else, so loading null or a DPM document
            // leaves it empty.
            _reportVariablesContainer.Clear();
            if (_sourceDocumentContainer.Document != null)
            {
                // The previous document is detached before it is replaced, so the tracker stops
                // following it.
                _reportVariablesChangeTracker.DetachDocument(_sourceDocumentContainer.Document);
            }
            _sourceDocumentContainer.Document = document;
            if (document == null || document.IsDPMDocument)
            {
                return;
            }
            _reportVariablesChangeTracker.AttachDocument(document);
            // The order here is the order within each type only. GetReportVariables sorts by type,
            // and OrderBy is stable, so variables of one type keep this order.
            _reportVariablesContainer.AddRange(CollectionsHelper.Concat(CreateEntityVariables(document),
                CreatePeriodVariables(document),
                CreateUnitVariables(document),
                CreateScaleVariables(),
                CreateDefaultVariables(),
                CreateReportNameVariable(),
                CreatePeriodHeadingVariables(document)));
        }

        public IEnumerable<IReportVariable> GetReportVariables(bool includeCustomEntry)
        {
            // The container's list is copied, so adding the manual entry never changes the
            // container; each call creates a new manual variable.
            var variables = new List<IReportVariable>(_reportVariablesContainer.ReportVariables);
            if (includeCustomEntry)
            {
                variables.Add(_reportVariablesFactory.CreateManualReportVariable());
            }
            // The sort uses the integer value of VariableType.
            return variables.OrderBy(variable => (int) variable.VariableType).ToReadOnly();
        }

        public IEnumerable<IReportVariableHierarchyItem> GetReportVariablesHierarchy(bool includeCustomEntry)
        {
            // The builder gets the list already sorted, including the manual entry when one is
            // asked for.
            return _hierarchyBuilder.BuildHierarchy(GetReportVariables(includeCustomEntry));
        }

        public IReadOnlyCollection<string> RefreshReportVariablesDataAdaptors(
            IEnumerable<IRefreshReportVariablesDataAdaptor> reportVariablesDataAdaptors, IRatDocument document,
            IReadOnlyCollection<IReportVariable> reportVariablesToRefresh)
        {
            Ensure.That(reportVariablesDataAdaptors, nameof(reportVariablesDataAdaptors)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();
            Ensure.That(reportVariablesToRefresh, nameof(reportVariablesToRefresh)).IsNotNull();
            // Each adaptor's strings follow the previous adaptor's in adaptor order, duplicates
            // kept, and are collected into a read-only collection.
            return reportVariablesDataAdaptors.SelectMany(
                (adaptor) => adaptor.RefreshReportVariables(document, reportVariablesToRefresh))
                .ToReadOnly();
        }

        private IEnumerable<IReportVariable> CreateEntityVariables(IRatDocument document)
        {
            // Each entity yields its identifier variable followed by its name variable.
            return document.Entities.SelectMany(
                entity =>
                    new IReportVariable[]
                    {
                        _reportVariablesFactory.CreateReportVariable(entity, ReportVariableType.EntityIdentifier),
                        _reportVariablesFactory.CreateReportVariable(entity, ReportVariableType.EntityName)
                    });
        }

        private IEnumerable<IReportVariable> CreatePeriodVariables(IRatDocument document)
        {
            return document.Periods.SelectMany(
                period =>
                {
                    // Duration periods give a start and an end variable; any other period type
                    // gives only a start. For example, two duration periods and one other period
                    // give five variables.
                    if (period.Type == PeriodType.Duration)
                    {
                        return new[]
                        {
                            _reportVariablesFactory.CreateReportVariable(period, ReportVariableType.PeriodStartDate),
                            _reportVariablesFactory.CreateReportVariable(period, ReportVariableType.PeriodEndDate),
                        };
                    }
                    return _reportVariablesFactory.CreateReportVariable(period,
                        ReportVariableType.PeriodStartDate).Yield();
                });
        }

        private IEnumerable<IReportVariable> CreateUnitVariables(IRatDocument document)
        {
            // Only units whose numerator is in the active list, is a currency measure and is not a
            // divide unit become variables.
            return document.Units.Where(u => u.Numerator.InActiveList && u.Numerator.Type == MeasureType.Currency && !u.IsDivide).Select(u => _reportVariablesFactory.CreateReportVariable(u, ReportVariableType.Unit));
        }

        private IEnumerable<IReportVariable> CreateScaleVariables()
        {
            // One variable is made for each default scale, independent of the document.
            return Scale.GetDefaultScales().Select(scale => _reportVariablesFactory.CreateReportVariable(scale, ReportVariableType.Scale));
        }

        private IEnumerable<IReportVariable> CreateDefaultVariables()
        {
            return new[]
            {
                _reportVariablesFactory.CreateReportVariable(ReportVariableType.DefaultReportEntityName),
                _reportVariablesFactory.CreateReportVariable(ReportVariableType.DefaultReportEntityIdentifier),
                _reportVariablesFactory.CreateReportVariable(ReportVariableType.DefaultReportCurrency),
                _reportVariablesFactory.CreateReportVariable(ReportVariableType.DefaultReportScale),
            };
        }

        private IEnumerable<IReportVariable> CreateReportNameVariable()
        {
            return _reportVariablesFactory.CreateReportVariable(ReportVariableType.ReportName).Yield();
        }

        private IEnumerable<IReportVariable> CreatePeriodHeadingVariables(IRatDocument document)
        {
            // A count of zero or less gives only the current heading. A null count or a positive
            // count also adds the prior heading.
            if (document.ComparativePeriodsCount != null && document.ComparativePeriodsCount.Value <= 0)
            {
                return _reportVariablesFactory.CreateReportVariable(ReportVariableType.CurrentPeriodHeading).Yield();
            }
            return new[]
            {
                _reportVariablesFactory.CreateReportVariable(ReportVariableType.CurrentPeriodHeading),
                _reportVariablesFactory.CreateReportVariable(ReportVariableType.PriorPeriodHeading)
            };
        }
    }
}
