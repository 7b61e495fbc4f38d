/*
 * Builds the dependency registrations for the XBRL and inline XBRL exporters in a Unity container
 * when the Prism module is initialized. Initialize runs six private registration methods in
 * sequence, and each adds entries to the shared container held in _container. Most services are
 * registered twice: once as an interface-to-class mapping, and once through RegisterTypeFactory
 * with the context type, and for the body exporter the document model, that the factory is keyed
 * on. Two families run side by side, one keyed on InlineXbrlExportingContext and a Legacy one
 * keyed on LegacyInlineXbrlExportingContext. The tag anchor factory chooses a concrete exporter
 * from a DataType value at call time.
 */
using System;
using Common.CustomInjections;
using Data.Enums;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Contracts;
using FormatProviders.Xbrl.Export;
using FormatProviders.Xbrl.Export.InlineXbrl;
using FormatProviders.Xbrl.Export.InlineXbrl.HtmlDocumentPartExporters;
using FormatProviders.Xbrl.Export.InlineXbrl.InlineXbrlElementExporters;
using FormatProviders.Xbrl.Export.InlineXbrl.Services;
using FormatProviders.Xbrl.Export.InlineXbrl.Styles;
using FormatProviders.Xbrl.Export.InlineXbrl.TagAnchorExporters;
using Unity;
using Unity.Injection;
using Unity.Resolution;
using Prism.Modularity;

namespace FormatProviders.Xbrl
{
    /// <summary>
    /// Prism creates this module and calls Initialize once. Nothing is resolved here; the container
    /// only records mappings, and objects are built later when consumers resolve the interfaces or
    /// invoke the registered factories.
    /// </summary>
    public sealed class FormatProvidersXbrlModule : IModule
    {
        /// <summary>
        /// The constructor injects this container. Every registration method writes to it, and the
        /// tag anchor factory lambda captures it to resolve exporters each time the factory runs.
        /// </summary>
        private readonly IUnityContainer _container;

        public FormatProvidersXbrlModule(IUnityContainer container)
        {
            // A null container is rejected here, before any registration could fail later with a
            // null reference.
            Ensure.That(container, nameof(container)).IsNotNull();

            _container = container;
        }

        /// <summary>
        /// Each step only records registrations, so none of them builds an exporter while
        /// Initialize runs.
        /// </summary>
        public void Initialize()
        {
            RegisterServices();
            RegisterHtmlDocumentPartExporters();
            RegisterStyleRelatedServices();
            RegisterInlineXbrlElementExporters();
            RegisterTelerikElementExporters();
            RegisterTagAnchorExporterFactory();
        }

        /// <summary>
        /// Registers the core exporters and helpers. The class mapping tells Unity which class to
        /// build for an interface. The RegisterTypeFactory call that follows registers a factory
        /// keyed on the context type, and its string argument names the parameter that the context
        /// is passed as.
        /// </summary>
        private void RegisterServices()
        {
            _container.RegisterType<ITextWithVerticalDirectionPreprocessingService, TextWithVerticalDirectionPreprocessingService>();
            _container.RegisterType<ITextFilteringService, TextFilteringService>();
            _container.RegisterType<IXbrlDocumentExporter, XbrlDocumentExporter>();
            _container.RegisterType<IInlineXbrlDocumentExporter, InlineXbrlDocumentExporter>();
            _container.RegisterType<ILegacyInlineXbrlDocumentExporter, LegacyInlineXbrlDocumentExporter>();
            _container.RegisterType<IBodyContentExporter, BodyContentExporter>();
            // The body content exporter factory takes two inputs, the DocumentModel and the
            // exporting context, under the names "documentModel" and "context", in that order.
            _container.RegisterTypeFactory<DocumentModel, InlineXbrlExportingContext, IBodyContentExporter>("documentModel", "context");
            _container.RegisterType<ILegacyBodyContentExporter, LegacyBodyContentExporter>();
            // The legacy counterpart has the same shape but takes a
            // LegacyInlineXbrlExportingContext instead.
            _container.RegisterTypeFactory<DocumentModel, LegacyInlineXbrlExportingContext, ILegacyBodyContentExporter>("documentModel", "context");
            _container.RegisterType<IPageExporter, PageExporter>();
            // From here on, each factory takes only the context under the name "context". Which
            // context type a factory uses decides which exporter family it belongs to.
            _container.RegisterTypeFactory<InlineXbrlExportingContext, IPageExporter>("context");
            _container.RegisterType<IBoundaryAnnotationsFinder, BoundaryAnnotationsFinder>();
            _container.RegisterTypeFactory<InlineXbrlExportingContext, IBoundaryAnnotationsFinder>("context");
            _container.RegisterType<ILegacyBoundaryAnnotationsFinder, LegacyBoundaryAnnotationsFinder>();
            _container.RegisterTypeFactory<LegacyInlineXbrlExportingContext, ILegacyBoundaryAnnotationsFinder>("context");
            _container.RegisterType<IListResolutionService, ListResolutionService>();
            _container.RegisterTypeFactory<LegacyInlineXbrlExportingContext, IListResolutionService>("context");
            _container.RegisterType<IParagraphEnvironmentExporter, ParagraphEnvironmentExporter>();
            _container.RegisterTypeFactory<LegacyInlineXbrlExportingContext, IParagraphEnvironmentExporter>("context");
            _container.RegisterType<IRowExporter, RowExporter>();
            _container.RegisterTypeFactory<InlineXbrlExportingContext, IRowExporter>("context");
            _container.RegisterType<IDrawingObjectExporter, DrawingObjectExporter>();
            _container.RegisterTypeFactory<InlineXbrlExportingContext, IDrawingObjectExporter>("context");
            _container.RegisterType<ILegacyDrawingObjectExporter, LegacyDrawingObjectExporter>();
            _container.RegisterTypeFactory<LegacyInlineXbrlExportingContext, ILegacyDrawingObjectExporter>("context");
            _container.RegisterType<IContinuousTagResolver, ContinuousTagResolver>();
            _container.RegisterTypeFactory<InlineXbrlExportingContext, IContinuousTagResolver>("context");
            _container.RegisterType<ILegacyContinuousTagResolver, LegacyContinuousTagResolver>();
            _container.RegisterTypeFactory<LegacyInlineXbrlExportingContext, ILegacyContinuousTagResolver>("context");
            _container.RegisterType<ITagAnnotationLocationValidator, TagAnnotationLocationValidator>();
            _container.RegisterTypeFactory<InlineXbrlExportingContext, ITagAnnotationLocationValidator>("context");
            _container.RegisterType<ILegacyTagAnnotationLocationValidator, LegacyTagAnnotationLocationValidator>();
            _container.RegisterTypeFactory<LegacyInlineXbrlExportingContext, ILegacyTagAnnotationLocationValidator>("context");
            _container.RegisterType<IBlockContentService, BlockContentService>();
            _container.RegisterTypeFactory<InlineXbrlExportingContext, IBlockContentService>("context");
            _container.RegisterType<ILegacyBlockContentService, LegacyBlockContentService>();
            _container.RegisterTypeFactory<LegacyInlineXbrlExportingContext, ILegacyBlockContentService>("context");
            _container.RegisterType<IBlockExporter, BlockExporter>();
            _container.RegisterTypeFactory<InlineXbrlExportingContext, IBlockExporter>("context");
            _container.RegisterType<ILegacyBlockExporter, LegacyBlockExporter>();
            _container.RegisterTypeFactory<LegacyInlineXbrlExportingContext, ILegacyBlockExporter>("context");
        }

        /// <summary>
        /// The document part exporters get class mappings only, with no context-keyed factory.
        /// Consumers therefore obtain them through ordinary container resolution.
        /// </summary>
        private void RegisterHtmlDocumentPartExporters()
        {
            _container.RegisterType<IHeadExporter, HeadExporter>();
            _container.RegisterType<ICompanyInformationExporter, CompanyInformationExporter>();
            _container.RegisterType<IBodyExporter, BodyExporter>();
            _container.RegisterType<ILegacyBodyExporter, LegacyBodyExporter>();
        }

        /// <summary>
        /// Registers the services that define block, paragraph, span, table, row and cell styles,
        /// with a factory where a context is needed.
        /// </summary>
        private void RegisterStyleRelatedServices()
        {
            _container.RegisterType<IBlockStyleDefinitionService, BlockStyleDefinitionService>();
            _container.RegisterTypeFactory<InlineXbrlExportingContext, IBlockStyleDefinitionService>("context");
            _container.RegisterType<IParagraphStyleDefinitionService, ParagraphStyleDefinitionService>();
            _container.RegisterTypeFactory<InlineXbrlExportingContext, IParagraphStyleDefinitionService>("context");
            _container.RegisterType<ILegacyParagraphStyleDefinitionService, LegacyParagraphStyleDefinitionService>();
            _container.RegisterTypeFactory<LegacyInlineXbrlExportingContext, ILegacyParagraphStyleDefinitionService>("context");
            _container.RegisterType<ISpanStyleDefinitionService, SpanStyleDefinitionService>();
            _container.RegisterTypeFactory<InlineXbrlExportingContext, ISpanStyleDefinitionService>("context");
            // The legacy span style service is mapped with no factory next to it.
            _container.RegisterType<ILegacySpanStyleDefinitionService, LegacySpanStyleDefinitionService>();
            // The table and table row style services use factories keyed on
            // LegacyInlineXbrlExportingContext, even though their interface names carry no Legacy
            // prefix.
            _container.RegisterType<ITableStyleDefinitionService, TableStyleDefinitionService>();
            _container.RegisterTypeFactory<LegacyInlineXbrlExportingContext, ITableStyleDefinitionService>("context");
            _container.RegisterType<ITableRowStyleDefinitionService, TableRowStyleDefinitionService>();
            _container.RegisterTypeFactory<LegacyInlineXbrlExportingContext, ITableRowStyleDefinitionService>("context");
            _container.RegisterType<ITableCellStyleDefinitionService, TableCellStyleDefinitionService>();
            _container.RegisterTypeFactory<InlineXbrlExportingContext, ITableCellStyleDefinitionService>("context");
            _container.RegisterType<ILegacyTableCellStyleDefinitionService, LegacyTableCellStyleDefinitionService>();
            _container.RegisterTypeFactory<LegacyInlineXbrlExportingContext, ILegacyTableCellStyleDefinitionService>("context");
            // The document style exporters, current and legacy, are mapped without factories.
            _container.RegisterType<IDocumentStyleExporter, DocumentStyleExporter>();
            _container.RegisterType<ILegacyDocumentStyleExporter, LegacyDocumentStyleExporter>();
        }

        /// <summary>
        /// Registers the exporters for the inline XBRL elements themselves, such as hidden,
        /// references, resources, context child, unit and domain member elements. They are plain
        /// mappings with no context factory.
        /// </summary>
        private void RegisterInlineXbrlElementExporters()
        {
            _container.RegisterType<IHiddenElementExporter, HiddenElementExporter>();
            _container.RegisterType<IReferencesElementExporter, ReferencesElementExporter>();
            _container.RegisterType<IResourcesElementExporter, ResourcesElementExporter>();
            _container.RegisterType<IContextChildElementExporter, ContextChildElementExporter>();
            _container.RegisterType<IUnitElementExporter, UnitElementExporter>();
            _container.RegisterType<IDomainMemberExporter, DomainMemberExporter>();
        }

        /// <summary>
        /// Registers a Func that consumers call with a fact's DataType and its context to get the
        /// matching ITagAnchorExporter.
        /// </summary>
        private void RegisterTagAnchorExporterFactory()
        {
            // The InjectionFactory runs when the Func itself is resolved. The delegate it returns
            // ignores the container argument c and resolves through the captured _container on
            // every call, so each call builds a new exporter.
            _container.RegisterType<Func<DataType, IInlineXbrlExportingContext, ITagAnchorExporter>>(
                new InjectionFactory(c =>
                    new Func<DataType, IInlineXbrlExportingContext, ITagAnchorExporter>((dataType, context) =>
                    {
                        // nameof(context) gives "context", so the override supplies the passed
                        // context to a constructor parameter with that name. The concrete anchor
                        // exporters must keep their constructor parameter named context for this
                        // to work.
                        var parameterOverride = new ParameterOverride(nameof(context), context);

                        // Only the DataType values listed here are handled. Any other value,
                        // including an integer cast to DataType that has no named member, falls
                        // through to the exception below. Enumerations (booleans among them, as
                        // the validation service types them), QNames and untyped facts are
                        // written as ix:nonNumeric, like text.
                        switch (dataType)
                        {
                            // The concrete classes are resolved directly rather than through
                            // interfaces. For example, calling with (DataType.Date, ctx) returns a
                            // DateTagAnchorExporter built with ctx.
                            case DataType.Date:
                            {
                                return _container.Resolve<DateTagAnchorExporter>(parameterOverride);
                            }

                            case DataType.Numeric:
                            {
                                return _container.Resolve<NumericTagAnchorExporter>(parameterOverride);
                            }

                            case DataType.Text:
                            case DataType.Enumeration:
                            case DataType.QName:
                            case DataType.NotSet:
                            {
                                return _container.Resolve<TextTagAnchorExporter>(parameterOverride);
                            }
                        }

                        throw new ArgumentOutOfRangeException(
                            $"Unknown '{dataType}' data type");
                    })));
        }

        /// <summary>
        /// Registers the current and legacy tag annotation exporters. Each gets a class mapping
        /// plus a factory keyed on its own context type.
        /// </summary>
        private void RegisterTelerikElementExporters()
        {
            _container.RegisterType<ITagAnnotationExporter, TagAnnotationExporter>();
            // Callers exporting with an InlineXbrlExportingContext obtain the tag annotation
            // exporter through this factory.
            _container.RegisterTypeFactory<InlineXbrlExportingContext, ITagAnnotationExporter>("context");
            _container.RegisterType<ILegacyTagAnnotationExporter, LegacyTagAnnotationExporter>();
            _container.RegisterTypeFactory<LegacyInlineXbrlExportingContext, ILegacyTagAnnotationExporter>("context");
        }
    }
}
