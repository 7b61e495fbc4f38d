/*
 * Initialises SerializationModule in a fresh Unity container for each test and exercises the
 * taxonomy register service, the internal configuration reader and jurisdiction converter, and the
 * transformation rule registry reader. Taxonomy archives are built on the fly as zip files holding
 * metadata and configuration XML, named with a random taxonomy id and kept in a private temporary
 * folder. Registering places a copy in the application's Taxonomies library, so Dispose removes
 * both the temporary folder and every library file that starts with the id. Internal services are
 * reached by type name through JoinedModules, one resolve and one call at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Prism.Logging;
using Services.Serialization;
using Services.Serialization.Contracts;
using Services.Serialization.Contracts.TaxonomyLoading;
using Services.Serialization.TaxonomyLoading.Tax;
using Data;
using Unity;
using Xunit;

namespace GalveRia.Tests.Serialization
{
    /// <summary>
    /// Taxonomy registration and loading, and the transformation rule registry, as
    /// SerializationModule registers them.
    /// </summary>
    public sealed class SerializationModuleTests : IDisposable
    {
        private readonly IUnityContainer _container = new UnityContainer();
        /// <summary>
        /// The folder is named with a new GUID, so each test instance writes its archives where no
        /// other run writes.
        /// </summary>
        private readonly DirectoryInfo _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
        /// <summary>
        /// Every archive and library file of this instance starts with this id, and Dispose matches
        /// on it.
        /// </summary>
        private readonly string _taxonomyId = Guid.NewGuid().ToString();
        /// <summary>
        /// This is the shared Taxonomies folder under the application's data folder, where
        /// registration places its copy.
        /// </summary>
        private readonly string _libraryPath = Path.Combine(global::Services.Contracts.Constants.AppDataApplicationFolder, "Taxonomies");

        public SerializationModuleTests()
        {
            // What the Bootstrapper hands the module: a logger. The module's last step registers
            // the package result dialog with the interaction dialog service, a WPF part that
            // ServicesApplicationModule brings; everything before it is registered.
            _container.RegisterInstance<ILoggerFacade>(new Logger());

            // The test continues only if Initialize threw nothing, or threw an exception whose
            // text mentions the interaction dialog service or Presentation.
            var exception = Record.Exception(() => new SerializationModule(_container).Initialize());
            Assert.True(exception is null || exception.ToString().Contains("IInteractionDialogService") || exception.ToString().Contains("Presentation"), exception?.ToString());
        }

        public void Dispose()
        {
            // Deleting recursively removes every archive the test created.
            _folder.Delete(true);

            // The library folder is checked first, because it may not exist when nothing was
            // registered. The id prefix limits the deletion to this instance's files, such as
            // id-2.0.taxp and id-2.1.taxp.
            foreach (var registered in Directory.Exists(_libraryPath) ? Directory.GetFiles(_libraryPath, _taxonomyId + "*") : new string[0])
            {
                File.Delete(registered);
            }
        }

        /// <summary>
        /// Discards every message. A logger is all the module needs from the container before
        /// initialising.
        /// </summary>
        private sealed class Logger : ILoggerFacade
        {
            public void Log(string message, Category category, Priority priority)
            {
            }
        }

        private string CreateTaxonomyFile(string version, string name)
        {
            // The version is part of the file name, so each version becomes a separate archive,
            // for example id-1.5.taxp next to id-2.0.taxp.
            var path = Path.Combine(_folder.FullName, $"{_taxonomyId}-{version}.taxp");

            using (var archive = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // The metadata carries the id and version that the register results depend on.
                // ParsingVersion is always 1 here.
                Write(archive, "TaxonomyMetadata.xml", $"<Taxonomy><Id>{_taxonomyId}</Id><TaxonomyVersion>{version}</TaxonomyVersion><ParsingVersion>1</ParsingVersion></Taxonomy>");
                // Jurisdiction, submitting authority, group and item nest in a single chain, so
                // the converted node has exactly one child at each of three levels. The item has
                // no schemaRef of its own, and its only presentation is German while the
                // jurisdiction's language is English.
                Write(archive, "TaxonomyConfiguration.xml", $@"<TaxonomyConfiguration>
  <Jurisdiction name=""{name}"" UniqueId=""{_taxonomyId}"" LanguageCode=""en"">
    <NamingScheme Uri=""http://standards.iso.org/iso/17442"" Description=""LEI""/>
    <SubmittingAuthority name=""Authority"" UniqueId=""{_taxonomyId}-sa"">
      <TaxonomyGroup name=""Group"" UniqueId=""{_taxonomyId}-tg"" schemaRef=""group.xsd"">
        <TaxonomyItem name=""Entry"" UniqueId=""{_taxonomyId}-ti"" startDate=""03/04/2020"">
          <Presentation LanguageCode=""de"">pres-de.xml</Presentation>
        </TaxonomyItem>
      </TaxonomyGroup>
    </SubmittingAuthority>
  </Jurisdiction>
</TaxonomyConfiguration>");
            }

            return path;
        }

        private static void Write(ZipArchive archive, string entryName, string text)
        {
            // Disposing the writer flushes the text and closes the entry before the next one is
            // created. ZipArchive in Create mode allows only one entry to be open for writing at a
            // time.
            using (var writer = new StreamWriter(archive.CreateEntry(entryName).Open()))
            {
                writer.Write(text);
            }
        }

        /// <summary>
        /// The loading service's own steps, as the module registers them: its Load can't be
        /// compiled under Mono (it shows a WPF message box on failure), and its steps are internal.
        /// </summary>
        private object InvokeRegistered(string service, string method, params object[] arguments)
        {
            // The internal interface's full name is used both to resolve the registration and to
            // find the method called on it.
            var name = "Services.Serialization.TaxonomyLoading." + service;
            return JoinedModules.Call(JoinedModules.ResolveInternal(_container, name), name, method, arguments);
        }

        [Fact]
        public void A_registered_taxonomy_file_is_read_into_selector_nodes()
        {
            var path = CreateTaxonomyFile("1.0", "Registered jurisdiction");

            // A new id gives Added on the first registration.
            Assert.Equal(TaxonomyRegisterResult.Added, _container.Resolve<ITaxonomyRegisterService>().Register(path));

            // The reader is given the library copy, not the temporary archive, so this also checks
            // that registration placed the file there under the same name.
            var configuration = (TaxonomyConfiguration)InvokeRegistered("ITaxonomyConfigurationReader", "TryRead", Path.Combine(_libraryPath, Path.GetFileName(path)));
            // The converter fills the fresh selector item passed in and returns the jurisdiction
            // node as a TaxonomySelectorItem.
            var jurisdiction = (TaxonomySelectorItem)InvokeRegistered("IJurisdictionConverter", "Convert", configuration.Jurisdictions.Single(), new TaxonomySelectorItem());

            Assert.Equal("Registered jurisdiction", jurisdiction.Label);
            Assert.Equal("LEI", jurisdiction.Schemes.Single().SchemeDescription);
            // The three Single calls walk down to authority, group and item, and each fails unless
            // its level has exactly one child.
            var item = jurisdiction.Children.Single().Children.Single().Children.Single();
            // The item inherits its group's schema and, lacking a presentation in its own
            // language, takes its first presentation's; dates are read day first.
            Assert.Equal("group.xsd", item.SchemaReference);
            Assert.Equal("de", item.LanguageCode);
            Assert.Equal(new DateTime(2020, 4, 3), item.StartDate);
        }

        [Fact]
        public void A_taxonomy_is_updated_only_by_a_newer_version()
        {
            var register = _container.Resolve<ITaxonomyRegisterService>();
            var path = CreateTaxonomyFile("2.0", "Jurisdiction");
            register.Register(path);

            // Registering the same 2.0 file again gives Exist. An older 1.5 is Rejected. A newer
            // 2.1 gives Updated.
            Assert.Equal(TaxonomyRegisterResult.Exist, register.Register(path));
            Assert.Equal(TaxonomyRegisterResult.Rejected, register.Register(CreateTaxonomyFile("1.5", "Jurisdiction")));
            Assert.Equal(TaxonomyRegisterResult.Updated, register.Register(CreateTaxonomyFile("2.1", "Jurisdiction")));

            // The file is named like a taxonomy but holds plain text, so it is no zip archive, and
            // Register reports Failed instead of throwing.
            var notATaxonomy = Path.Combine(_folder.FullName, _taxonomyId + ".taxp");
            File.WriteAllText(notATaxonomy, "not an archive");
            Assert.Equal(TaxonomyRegisterResult.Failed, register.Register(notATaxonomy));
        }

        [Fact]
        public void An_archive_without_a_taxonomy_configuration_is_closed_after_reading()
        {
            // The archive holds metadata only, with no configuration entry.
            var path = Path.Combine(_folder.FullName, _taxonomyId + ".taxp");
            using (var archive = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                Write(archive, "TaxonomyMetadata.xml", "<Taxonomy/>");
            }

            // TryRead returns null when the configuration entry is absent.
            Assert.Null(InvokeRegistered("ITaxonomyConfigurationReader", "TryRead", path));
            // Opening with FileShare.None fails while any other handle to the archive is open, so
            // this line passes only if TryRead closed the file.
            File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        private string CreateRegistry(string rules)
        {
            var path = Path.Combine(_folder.FullName, "TransformationRegistry.xml");
            // Every registry has version 4 and a value-to-zero rule for one or more dashes,
            // followed by the rules the test passes in.
            File.WriteAllText(path, $@"<TransformationRegistry version=""4"" namespace=""http://www.xbrl.org/inlineXBRL/transformation/2020-02-12"">
  <ValueToZeroTransformationRule name=""fixed-zero"" pattern=""-+"" value=""0""/>
  {rules}
</TransformationRegistry>");
            return path;
        }

        [Fact]
        public void The_transformation_rule_registry_is_read_with_whole_value_patterns()
        {
            var registry = _container.Resolve<ITransformationRuleRegistryReader>().LoadTransformationRuleRegistry(CreateRegistry(@"
  <XbrlTransformationRule name=""date-day-month-year"" datatype=""Date"" pattern=""[0-9]{1,2}\.[0-9]{1,2}\.[0-9]{4}"" lang=""de""/>
  <XbrlTransformationRule name=""num-dot-decimal"" datatype=""Numeric"" culture=""en-US"" formatString=""#,##0.00"" thousands="","" decimal="".""/>"));

            Assert.Equal(4, registry.Version);
            Assert.Equal(new[] { "date-day-month-year", "num-dot-decimal" }, registry.Rules.Select(r => r.Name));
            // The date pattern must match whole values: 3.4.2020 matches, while 3.4.2020 followed
            // by x does not.
            var datePattern = registry.Rules.First().ValidValueRegex.Value;
            Assert.Matches(datePattern, "3.4.2020");
            Assert.DoesNotMatch(datePattern, "3.4.2020 x");
            // The numeric rule takes its decimal separator from the decimal attribute.
            Assert.Equal(".", registry.Rules.Last().DecimalSeparator);
            // The zero rule's pattern -+ matches only a run of dashes, so -1 is refused as a whole
            // value.
            Assert.DoesNotMatch(registry.ValueToZeroTransformationRule.ValidValueRegex, "-1");
        }

        [Fact]
        public void A_registry_pattern_with_alternatives_matches_only_whole_values()
        {
            var registry = _container.Resolve<ITransformationRuleRegistryReader>().LoadTransformationRuleRegistry(CreateRegistry(@"
  <XbrlTransformationRule name=""date-year-or-none"" datatype=""Date"" pattern=""[0-9]{4}|none"" lang=""en""/>"));

            // For [0-9]{4}|none the whole value still has to match. none passes, but 2020 x is
            // refused even though its first four characters fit the first alternative.
            var pattern = registry.Rules.Single().ValidValueRegex.Value;
            Assert.Matches(pattern, "none");
            Assert.DoesNotMatch(pattern, "2020 x");
        }

        [Fact]
        public void A_registry_with_a_rule_of_another_data_type_is_refused()
        {
            var path = CreateRegistry(@"<XbrlTransformationRule name=""text"" datatype=""Text""/>");

            // A rule whose data type is Text makes the reader throw ArgumentOutOfRangeException,
            // so the whole registry is refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => _container.Resolve<ITransformationRuleRegistryReader>().LoadTransformationRuleRegistry(path));
        }
    }
}
