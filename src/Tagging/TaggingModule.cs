/*
 * Maps the tagging feature's interfaces to their concrete classes in a shared Unity container when
 * Prism initializes the module. The constructor keeps the container, and Initialize runs the
 * private registration methods one after another, each covering one area: services, the
 * currently-tagging view model, tag builders, table processing, scales, placement validation,
 * units and factories. Registering only records mappings, so no objects are built here; the
 * container builds them later, when something resolves them. Most mappings use Unity's default
 * transient lifetime, which creates a new object on every resolve. A few mappings are singletons,
 * so every consumer of those shares one object and its state.
 */
using System;
using EnsureThat;
using JetBrains.Annotations;
using MoreLinq;
using Prism;
using Prism.Modularity;
using Common.Events;
using Data.Events;
using Services.Contracts.Events;
using Tagging.Contracts;
using Tagging.Contracts.Scales;
using Tagging.Contracts.TagPlacementValidation;
using Tagging.Contracts.TaxonomyExtension;
using Tagging.Contracts.Units;
using Tagging.Scales.FixedFormat;
using Tagging.TableDefinitionTagging;
using Tagging.TableDefinitionTagging.DimensionalValidators;
using Tagging.TableDefinitionTagging.TableCellProcessors;
using Tagging.TableDefinitionTagging.TableCellTagBuilders;
using Tagging.TagPlacementValidation;
using Tagging.TagPlacementValidation.ParagraphValidators;
using Tagging.TagPlacementValidation.PositionValidators;
using Tagging.TaxonomyExtension;
using Tagging.TaxonomyExtension.CurrentlyTagging;
using Tagging.Units;
using Unity;
using Unity.Lifetime;
using Unity.Injection;

namespace Tagging
{
    /// <summary>
    /// Prism module whose only job is container setup; Prism calls Initialize once after the module
    /// is created with the container injected.
    /// </summary>
    public class TaggingModule : IModule
    {
        /// <summary>
        /// The application-wide container; every mapping made here is visible to every later
        /// resolve, including those from other modules.
        /// </summary>
        private readonly IUnityContainer _container;

        public TaggingModule([NotNull] IUnityContainer container)
        {
            // Fails at construction with an argument exception, so a null container never reaches
            // Initialize, where it would fail on the first registration instead.
            Ensure.That(container, nameof(container)).IsNotNull();

            _container = container;
        }

        /// <summary>
        /// Each call below only adds mappings. Calling Initialize twice would register the same
        /// keys again, and for a given type and name the later mapping replaces the earlier one.
        /// </summary>
        public void Initialize()
        {
            RegisterServices();
            RegisterCurrentlyTaggingViewModel();
            RegisterTagBuilders();
            RegisterTableDefinitionProcessors();
            RegisterScaleSelectors();
            RegisterTagPlacementValidation();
            RegisterTagUnitServices();
            RegisterFactories();
        }

        private void RegisterServices()
        {
            _container.RegisterType<ITaggingDateValuePositionCalculationService, TaggingDateValuePositionCalculationService>();
            _container.RegisterType<IDocumentPositionNavigationService, DocumentPositionNavigationService>();
            _container.RegisterType<ITaggingNumericValuePositionCalculationService, TaggingNumericValuePositionCalculationService>();
            _container.RegisterType<IDuplicateFactsService, DuplicateFactsService>();
            _container.RegisterType<ITagRemovingService, TagRemovingService>();
            _container.RegisterType<ITupleRemovingService, TupleRemovingService>();
            _container.RegisterType<IContinuousTagFinder, ContinuousTagFinder>();
            _container.RegisterType<IContinuousTagResolutionService, ContinuousTagResolutionService>();
            _container.RegisterType<IContinuousTagConflictResolutionService, ContinuousTagConflictResolutionService>();
            _container.RegisterType<ITagAnchorSplittingService, TagAnchorSplittingService>();
            _container.RegisterType<ISegmentItemTagAnnotationInsertionService, SegmentItemTagAnnotationInsertionService>();
            _container.RegisterType<ISegmentItemTagAnchorResolutionService, SegmentItemTagAnchorResolutionService>();
            _container.RegisterType<ISegmentItemTagRemovalService, SegmentItemTagRemovalService>();
            _container.RegisterType<IExtensionNamespaceUpdateService, ExtensionNamespaceUpdateService>();
            _container.RegisterType<IExtensionTagNameUpdateService, ExtensionTagNameUpdateService>();
            _container.RegisterType<IExtensionDefinitionNodeNameUpdateService, ExtensionDefinitionNodeNameUpdateService>();
            _container.RegisterType<ITagValuePositioningService, TagValuePositioningService>();
            _container.RegisterType<IComplexDatePositionClarificationService, ComplexDatePositionClarificationService>();
            _container.RegisterType<ITagValueLocationClarificationService, TagValueLocationClarificationService>();
            _container.RegisterType<ITaggingPreparationService, TaggingPreparationService>();
            _container.RegisterType<ITagRelatedCollectionConsistencyService, TagRelatedCollectionConsistencyService>();
            _container.RegisterType<ITrimDocumentRangeService, TrimDocumentRangeService>();
            _container.RegisterType<ICoreToExtensionTaxonomyNodeMappingService, CoreToExtensionTaxonomyNodeMappingService>();
            _container.RegisterType<IExtensionTaxonomyNodesMovingService, ExtensionTaxonomyNodesMovingService>();
            _container.RegisterType<IAnchorBookmarkCacheResolver, AnchorBookmarkCacheResolver>();

            // ContainerControlledLifetimeManager keeps one helper per container, so any state it
            // holds is shared by every class that depends on it, unlike the transient services
            // above.
            _container.RegisterType<IAutomaticTableTaggingHelper, AutomaticTableTaggingHelper>(new ContainerControlledLifetimeManager());
        }

        private void RegisterCurrentlyTaggingViewModel()
        {
            // The factory resolves the concrete view model instead of building one. Because of the
            // singleton mapping on the next line, each interface below returns that same instance.
            var registrationFactory = new InjectionFactory(x => x.Resolve<CurrentlyTaggingViewModel>());

            // The singleton lifetime is what makes the instance shared. Without it, each interface
            // resolved through the factory would get its own view model, and event handling would
            // be split from the state service.
            _container.RegisterType<CurrentlyTaggingViewModel>(new ContainerControlledLifetimeManager());
            // These are named registrations, so the view model sits beside any other named
            // handlers of the same event interface instead of replacing an unnamed default
            // mapping. The two event interfaces share the name, but they do not clash because
            // their types differ.
            _container.RegisterType<IHandles<CurrentDocumentChangedEvent>>("CurrentlyTaggingViewModel", registrationFactory);
            _container.RegisterType<IHandles<ActiveTaxonomyChangedEvent>>("CurrentlyTaggingViewModel", registrationFactory);
            // The state service mapping is unnamed, so a plain resolve of
            // ICurrentlyTaggingStateService returns the view model singleton.
            _container.RegisterType<ICurrentlyTaggingStateService>(registrationFactory);
        }

        private void RegisterTagBuilders()
        {
            _container.RegisterType<ITagDataBuilder, TagDataBuilder>();
            _container.RegisterType<ITagAnchorBuilder, TagAnchorBuilder>();
            _container.RegisterType<IDataCellBuilder, DataCellBuilder>();
            _container.RegisterType<ITableCellTagBuilder, TableCellTagBuilder>();
            _container.RegisterType<IXbrlTagBuilder, XbrlTagBuilder>();
            _container.RegisterType<IXbrlTagBuilderFactory, XbrlTagBuilderFactory>();
        }

        private void RegisterScaleSelectors()
        {
            _container.RegisterType<IMonetaryDataObjectSettingsUpdater, Scales.FixedFormat.MonetaryDataObjectSettingsUpdater>();
            _container.RegisterType<IPercentageTypeDetector, Scales.FixedFormat.PercentageTypeDetector>();
            _container.RegisterType<ISourceScaleSelector, Scales.FixedFormat.SourceScaleSelector>();
            _container.RegisterType<ISignificantDecimalsSelector, Scales.FixedFormat.SignificantDecimalsSelector>();
            _container.RegisterType<IDestinationScaleSelector, Scales.FixedFormat.DestinationScaleSelector>();
            _container.RegisterType<IDataObjectScalesSelector, Scales.FixedFormat.DataObjectScalesSelector>();
            // This is the only singleton in the scale group, and it is bound to an interface from
            // the Data layer, so code outside tagging that asks for that interface gets this
            // shared fixed-format updater.
            _container.RegisterType<Data.Interfaces.IMonetaryDataObjectScalesUpdater, Scales.FixedFormat.MonetaryDataObjectScalesUpdater>(new ContainerControlledLifetimeManager());
            // This implementation comes from the Scales namespace, not from FixedFormat like the
            // selectors above.
            _container.RegisterType<IDataObjectScalesService, Scales.DataObjectScalesService>();
        }

        private void RegisterTableDefinitionProcessors()
        {
            _container.RegisterType<IDimensionalValidatorFactory, DimensionalValidatorFactory>();
            _container.RegisterType<IFullDimensionalValidator, FullDimensionalValidator>();
            _container.RegisterType<IVariableRowTableDimensionalValidator, VariableRowTableDimensionalValidator>();
            _container.RegisterType<ICommonContextValidator, CommonContextValidator>();
            _container.RegisterType<ICellProcessorFactory, CellProcessorFactory>();
            _container.RegisterType<ITableCellTaggingProcessor, TableCellTaggingProcessor>();
            _container.RegisterType<ITableCellValidationProcessor, TableCellValidationProcessor>();
            _container.RegisterType<IDocumentCacheUpdater, DocumentCacheUpdater>();
            _container.RegisterType<IDocumentCacheUpdaterFactory, DocumentCacheUpdaterFactory>();
            _container.RegisterType<ITableDefinitionProcessorFactory, TableDefinitionProcessorFactory>();
            _container.RegisterType<ITableDefinitionTaggingProcessor, TableDefinitionTaggingProcessor>();
            _container.RegisterType<ITableDefinitionValidationProcessor, TableDefinitionValidationProcessor>();
            // Binds a Data-layer interface to the tagging implementation, so anchor creation
            // requested from the data side is served by this module.
            _container.RegisterType<Data.Interfaces.ITagAnchorFactory, TagAnchorFactory>();
        }

        private void RegisterTagPlacementValidation()
        {
            _container.RegisterType<ITagPlacementValidationService, TagPlacementValidationService>();
            _container.RegisterType<ITagPlacementValidator, TagPlacementValidator>();
            _container.RegisterType<IPositionValidator, PositionValidator>();
            _container.RegisterType<IStartPositionValidator, StartPositionValidator>();
            _container.RegisterType<IEndPositionValidator, EndPositionValidator>();

            // The delegate lets a consumer create a result from a sequence of step results and a
            // context without using new. Each call returns a fresh TagPlacementValidationResult.
            Func<System.Collections.Generic.IEnumerable<ITagPlacementValidationStepResult>, TagPlacementValidationContext, ITagPlacementValidationResult> tagPlacementValidationResultFactory =
                (validationStepResults, validationContext) => new TagPlacementValidationResult(validationStepResults, validationContext);

            // RegisterInstance stores this one delegate, and Unity injects it wherever a
            // dependency of exactly this Func type is requested.
            _container.RegisterInstance(tagPlacementValidationResultFactory);

            // Called last, so the paragraph validators are registered together with the rest of
            // placement validation.
            RegisterParagraphValidators();
        }

        private void RegisterParagraphValidators()
        {
            // Each validator is registered under its own class name, so the three
            // IParagraphValidator mappings coexist instead of each replacing the previous one. A
            // collection resolve can then yield all three; an unnamed resolve of the interface
            // would find none of them.
            _container.RegisterType<IParagraphValidator, TagsSpannedBeyondParagraphValidator>(nameof(TagsSpannedBeyondParagraphValidator));
            _container.RegisterType<IParagraphValidator, ParagraphsNotInListValidator>(nameof(ParagraphsNotInListValidator));
            _container.RegisterType<IParagraphValidator, ParagraphsFromSameSectionValidator>(nameof(ParagraphsFromSameSectionValidator));
        }

        private void RegisterTagUnitServices()
        {
            // These are all transient mappings for detecting units and currencies and for updating
            // them, so each consumer gets its own instances.
            _container.RegisterType<IXbrlUnitByDataObjectTypeDetector, XbrlUnitByDataObjectTypeDetector>();
            _container.RegisterType<ICurrencyByMonetaryTagDetector, CurrencyByMonetaryTagDetector>();
            _container.RegisterType<ITagUnitService, TagUnitService>();
            _container.RegisterType<ITagUnitUpdateService, TagUnitUpdateService>();
            _container.RegisterType<IMultiCurrencyService, MultiCurrencyService>();
        }

        private void RegisterFactories()
        {
            // Like the anchor factory, these two factories implement Data-layer interfaces, so
            // tags and tuples requested through the data abstractions are created by this module's
            // classes.
            _container.RegisterType<Data.Interfaces.IXbrlTagFactory, XbrlTagFactory>();
            _container.RegisterType<Data.Interfaces.IXbrlTupleFactory, XbrlTupleFactory>();
            _container.RegisterType<IManualDataObjectFactory, ManualDataObjectFactory>();
        }
    }
}
