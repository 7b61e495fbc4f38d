/*
 * Registers the export feature's types in the Unity container when Prism initializes the module.
 * Initialize runs five registration groups in a fixed sequence: format-keyed exporters, commands,
 * taxonomy package writers, factory delegates and services. The factory delegates capture the
 * container and resolve a named exporter only when they are invoked, passing the caller's
 * arguments as constructor parameter overrides. Callers can therefore pick an exporter by a format
 * string at run time instead of depending on concrete exporter types.
 */
using System;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;
using Prism.Modularity;
using Services.Export.Commands;
using Services.Export.Contracts;
using Services.Export.Contracts.Commands;
using Services.Export.DocumentExporters;
using Services.Export.TaxonomyExtensionPackage;
using EnsureThat;
using Common.CustomInjections;
using Common;
using Data;
using SuccincT.Options;

namespace Services.Export
{
  public class ExportModule : IModule
  {
    private readonly IUnityContainer _container;

    /// <summary>
    /// The container must not be null. It is kept both for the registrations below and for the
    /// factory lambdas, which keep using it after Initialize returns.
    /// </summary>
    public ExportModule(IUnityContainer container)
    {
      Ensure.That(container, nameof(container)).IsNotNull();

      _container = container;
    }

    /// <summary>
    /// The factories registered last resolve exporters by name only when called, so they rely on
    /// the named exporter registrations made first.
    /// </summary>
    public void Initialize()
    {
      RegisterDocumentExporters();

      RegisterCommands();

      RegisterExtensionTaxonomyPackageWriters();

      RegisterDocumentExporterFactories();

      RegisterServices();
    }


    /// <summary>
    /// The registration names are the format keys that the factories below resolve by. A format
    /// with no registration makes Resolve throw ResolutionFailedException.
    /// </summary>
    private void RegisterDocumentExporters()
    {
      _container.RegisterType<IDocumentExporter, DocxExporter>("docx");

      _container.RegisterType<IDocumentExporter, PdfExporter>("pdf");

      _container.RegisterType<IDocumentExporter, XHtmlExporter>("xhtml");

      _container.RegisterType<IDocumentExporter, XbrlExporter>("xbrl");

      // The "html" key resolves to InlineXbrlExporter. ExportedFileNameProvider also treats "html"
      // as the package export, so the two must keep the same key.
      _container.RegisterType<IDocumentExporter, InlineXbrlExporter>("html");
      
      _container.RegisterType<IDocumentExporter, PrintExporter>("print");
    }

    /// <summary>
    /// This method is public, unlike the other registration groups, so it can be called outside
    /// Initialize. Calling it again registers the same two mappings again.
    /// </summary>
    public void RegisterCommands()
    {
      _container.RegisterType<IExportToPdfCommand, ExportToPdfCommand>();

      _container.RegisterType<IExportToXHtmlCommand, ExportToXHtmlCommand>();
    }

    private void RegisterExtensionTaxonomyPackageWriters()
    {
      _container.RegisterType<IMetaInfTaxonomyPackageWriter, MetaInfTaxonomyPackageWriter>();

      _container.RegisterTypeFactory<ExtensionPackageWriterContext, IMetaInfTaxonomyPackageWriter>("context");

      _container.RegisterType<ITaxonomyExtensionPackageWriter, TaxonomyExtensionPackageWriter>();

      _container.RegisterType<ITaxonomyExtensionPackageSchemaCreationService, TaxonomyExtensionPackageSchemaCreationService>();

      _container.RegisterType<ITaxonomyExtensionPackageService, TaxonomyExtensionPackageService>();
    }

    /// <summary>
    /// Each delegate is registered as a single instance, and the container is looked up anew on
    /// every call. For example, invoking the two-argument delegate with "pdf" and an authority
    /// builds a new PdfExporter with that authority injected.
    /// </summary>
    private void RegisterDocumentExporterFactories()
    {
      // The override names must match the exporter constructor parameter names "authority" and
      // "xmlEnvelope", or the overrides are not applied.
      _container.RegisterInstance<Func<string, TaxonomySelectorItem, Option<XmlEnvelope>, IDocumentExporter>>(
        (format, authority, xmlEnvelope) =>
          _container.Resolve<IDocumentExporter>(format,
            new ParameterOverride("authority", authority), new ParameterOverride("xmlEnvelope", xmlEnvelope)));

      // The same as above, but only "authority" is overridden.
      _container.RegisterInstance<Func<string, TaxonomySelectorItem, IDocumentExporter>>((format, authority) =>
        _container.Resolve<IDocumentExporter>(format, new ParameterOverride("authority", authority)));

      // Resolves the exporter for the format with no parameter overrides.
      _container.RegisterInstance<Func<string, IDocumentExporter>>((format) =>
        _container.Resolve<IDocumentExporter>(format));
    }

    /// <summary>
    /// These mappings use Unity's default transient lifetime, so each resolve builds a new
    /// instance. CustomXbrlFileNameProvider is the one exception.
    /// </summary>
    private void RegisterServices()
    {
      _container.RegisterType<ITagSnapshotContainer, TagSnapshotContainer>();

      // DocumentExportAssemblyService is internal, so other assemblies reach it only through this
      // interface mapping.
      _container.RegisterType<IDocumentExportAssemblyService, DocumentExportAssemblyService>();

      _container.RegisterType<IDataObjectSuppressionService, DataObjectSuppressionService>();

      _container.RegisterType<ITagDataObjectUpdateService, TagDataObjectUpdateService>();

      _container.RegisterType<IPrintPreviewService, PrintPreviewService>();

      _container.RegisterType<ITransformationRuleResolutionService, TransformationRuleResolutionService>();

      _container.RegisterType<IInlineXbrlExportService, InlineXbrlExportService>();

      _container.RegisterType<IXbrlExportFormatResolutionService, XbrlExportFormatResolutionService>();

      _container.RegisterType<IExportedFileNameProvider, ExportedFileNameProvider>();

      // Registered with a container-controlled lifetime, so one shared instance is returned for
      // every resolve.
      _container.RegisterType<ICustomXbrlFileNameProvider, CustomXbrlFileNameProvider>(new ContainerControlledLifetimeManager());

      _container.RegisterType<IXbrlReportFileNameProvider, XbrlReportFileNameProvider>();

      _container.RegisterType<IXbrlExportService, XbrlExportService>();
    }
  }
}
