using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Common.Constants;
using Data;
using Data.Interfaces;
using Services.Contracts.Taxonomy;
using Services.Interfaces;
using Services.Serialization.Contracts;
using Services.Serialization.TaxonomyLoading.Tax;
using TaxonomyData;
using TaxonomyParser;
using Unity;
using Xunit;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// The data the program ships in Configuration\ beside the exe, read by the program's own
    /// readers as the container joins them. TaxonomyService starts three loads: the base types,
    /// the taxonomy configuration and the countries. Its configuration load ends in
    /// TaxonomyLoadingService.Load, which names WPF's MessageBox, so Mono can't compile it (nor
    /// TaxonomyService, whose failed load would end the test run): its steps, the package paths,
    /// the configuration reader and the jurisdiction converter, are followed here. The taxonomy's
    /// presentation and definition trees carry WPF colours, so Mono reads the package's entries
    /// but not those trees.
    /// </summary>
    public sealed class ShippedDataTests
    {
        private const string Loading = "Services.Serialization.TaxonomyLoading.";
        private readonly IUnityContainer _container = JoinedModules.CreateWithServices();

        private IXmlSerializationService Xml => _container.Resolve<IXmlSerializationService>();

        private string Shipped(string name) => Path.Combine(_container.Resolve<IConfigurationFolderLocator>().ConfigurationFolderPath, name);

        [Fact]
        public void BaseTypesAndCountriesLoad()
        {
            var types = Xml.LoadCustomTypes(Shipped("BaseTypes.xml")).ToList();
            var countries = Xml.LoadCountries(Shipped("countries-iso3166.xml")).ToList();

            Assert.Equal("System.Decimal", types.Single(t => t.TypeName == XbrliItemTypeNames.Monetary).BaseType);
            Assert.Equal("System.String", types.Single(t => t.TypeName == XbrliItemTypeNames.String).BaseType);
            // A taxonomy's own type takes its icon from its base type, and loading throws without one.
            Assert.All(types, t => Assert.NotEmpty(t.ImagePath));
            Assert.Equal("GB", countries.Single(c => c.Name == "United Kingdom").Code);
        }

        /// <summary>
        /// The new-document wizard picks the default currency with First and Single, and the units
        /// load needs exactly one undivided shares unit.
        /// </summary>
        [Fact]
        public void MeasuresHoldTheDefaultCurrencyAndOneSharesUnit()
        {
            var units = Xml.LoadMeasures(Shipped("Measures.xml")).Select(m => new XbrlUnit(m)).ToList();
            var settings = typeof(DataModule).Assembly.GetType("GalveRia.Properties.Settings", true).GetProperty("Default").GetValue(null);
            var defaultCurrency = settings.GetType().GetProperty("DefaultCurrencyUnit").GetValue(settings);

            Assert.Single(units, u => u.Numerator.Value == MeasureNames.Shares && !u.IsDivide);
            Assert.Single(units, u => u.Numerator.Type == MeasureType.Currency && Equals(u.Numerator.Value, defaultCurrency));
        }

        /// <summary>
        /// A new document takes the styles of the shipped stylesheet, read as StylesheetLoadService
        /// reads it (its path is written with a Windows separator): the default paragraph style
        /// the stylesheet needs and the styles the program's callers name.
        /// </summary>
        [Fact]
        public void ANewDocumentTakesTheShippedStyles()
        {
            var factory = _container.Resolve<IDocumentFactory>();
            var stylesheet = factory.CreateDocument();
            stylesheet.LoadDocument(Shipped("Styles.docx"), DevExpress.XtraRichEdit.DocumentFormat.OpenXml);
            var document = factory.CreateDocument();

            new StyleSheet(stylesheet).Apply(document);

            Assert.All(new[] { StyleNames.DefaultParagraph, StyleNames.NormalIndented, StyleNames.Heading1Indented, StyleNames.NoteHeading, StyleNames.PageFooter },
                name => Assert.NotNull(document.ParagraphStyles[name]));
            Assert.NotNull(document.TableStyles[StyleNames.DefaultTableIndented].Parent);
        }

        /// <summary>
        /// The Inline XBRL export's registry service loads the four registries when it is built
        /// (a missing one ends the program); an authority without its own map takes the rules of
        /// the first registry that the default map names.
        /// </summary>
        [Fact]
        public void TransformationRegistriesLoadWithTheRulesOfTheDefaultMap()
        {
            var registries = Enumerable.Range(1, 4).Select(v => Xml.LoadTransformationRuleRegistry(Shipped($"TRRv{v}.xml"))).ToList();
            var map = TransformationRuleMap.GetTRR1DefaultMap();

            Assert.Equal(new[] { 1, 2, 3, 4 }, registries.Select(r => r.Version));
            Assert.All(new[] { map.LongDateRuleName, map.ShortDateRuleName, map.NumericRuleName },
                name => Assert.Contains(registries[map.TransformationRuleRegistryVersion - 1].Rules, r => r.Name == name));
        }

        /// <summary>
        /// The steps of the configuration load: the package is found, its configuration read and
        /// converted into the selector's tree; its entry point reads its files from that package
        /// (the item took no package before, so every taxonomy load failed).
        /// </summary>
        [Fact]
        public void TheShippedTaxonomyReachesTheSelectorAndItsEntryPointReadsItsPackage()
        {
            var paths = (IReadOnlyCollection<string>)Call("ILatestVersionTaxonomyProvider", "GetPaths");
            var package = Assert.Single(paths, p => Path.GetFileName(p) == "Example.taxp");
            var configuration = (TaxonomyConfiguration)Call("ITaxonomyConfigurationReader", "TryRead", package);
            // As Load tags each group with the package it came from.
            configuration.Jurisdictions.Single().SubmittingAuthorities.Single().TaxonomyGroups.Single().AssemblyRef = package;

            var jurisdiction = (TaxonomySelectorItem)Call("IJurisdictionConverter", "Convert", configuration.Jurisdictions.Single(), new TaxonomySelectorItem());

            var item = jurisdiction.Children.Single().Children.Single().Children.Single();
            Assert.Equal(TaxonomySelectorItemType.TaxonomyItem, item.ItemType);
            Assert.Equal(package, item.AssemblyRef);
            Assert.Contains("ex:Revenue", Xml.LoadXmlFileAsString(item.AssemblyRef, item.GetPresentationPath()));
            Assert.Contains("<Definition", Xml.LoadXmlFileAsString(item.AssemblyRef, item.GetDefinitionPath()));
        }

        /// <summary>
        /// The start's three loads finish on the shipped data, the selector's tree holds the
        /// example entry point, and it loads with its concepts.
        /// </summary>
        [WindowsFact]
        public void TaxonomyServiceLoadsTheShippedDataAndTheExampleTaxonomy()
        {
            var taxonomyService = _container.Resolve<ITaxonomyService>();

            Assert.True(taxonomyService.GetTaxonomyConfiguration(false).TryFindTaxonomySelectorItemById("example-2026-accounts").HasValue);
            Assert.Contains(taxonomyService.GetCountries(), c => c.Code == "GB");
            Assert.True(SpinWait.SpinUntil(() => taxonomyService.GetBaseTypes().Any(), TimeSpan.FromSeconds(10)));
            var entryPoint = taxonomyService.FindTaxonomyConfigurationNode("example-2026-accounts").GetTaxonomyIdentifier();
            var taxonomy = taxonomyService.LoadTaxonomies(new List<ITaxonomyIdentifier> { entryPoint }, false).Single();
            Assert.NotNull(taxonomy.TryGetFirstTaxonomyNodeByElementName("ex:Revenue"));
        }

        /// <summary>
        /// The package also holds the schema and linkbases its presentation was made from; the
        /// taxonomy parser reads them, and each concept stands in the presentation under its
        /// name with its standard label.
        /// </summary>
        [Fact]
        public void TheParserReadsTheShippedSchemaAndItsLabelsMatchThePresentation()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            ZipFile.ExtractToDirectory(Shipped("Example.taxp"), folder);
            try
            {
                var schemaPath = Path.Combine(folder, "ex.xsd");
                var taxonomy = new TaxonomyReader(schemaPath, folder, TaxonomyType.FreeFormat).LoadTaxonomy();
                taxonomy.ProcessTaxonomyElements();
                taxonomy.ProcessLabelLinkbase();
                var presented = XDocument.Load(Path.Combine(folder, "Presentation.xml")).Descendants("taxonomyNode")
                    .Where(n => n.Attribute("name") != null).ToDictionary(n => n.Attribute("name").Value, n => n.Attribute("label").Value);

                var concepts = taxonomy.RawElementsByFile.Where(e => e.Key.StartsWith(schemaPath + "#")).Select(e => e.Value).ToList();
                Assert.Equal(presented.Count, concepts.Count);
                Assert.All(concepts, c => Assert.Equal(
                    taxonomy.LabelsResource[schemaPath + "#" + c.Attribute("id").Value + "http://www.xbrl.org/2003/role/label" + "en"],
                    presented["ex:" + c.Attribute("name").Value]));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private object Call(string interfaceName, string method, params object[] args) =>
            JoinedModules.Call(JoinedModules.ResolveInternal(_container, Loading + interfaceName), Loading + interfaceName, method, args);
    }
}
