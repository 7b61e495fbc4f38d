/*
 * Writes a one-taxonomy configuration to a temp file and reads it back with
 * TaxonomyConfigurationReader. It checks the taxonomy type, a module's id and languages, and how
 * an entry point's short path is joined to the input folder.
 */
using System;
using System.IO;
using System.Linq;
using TaxonomyData;
using TaxonomyParser;
using Xunit;

namespace GalveRia.Tests.TaxonomyParser
{
    /// <summary>
    /// The list of taxonomies and their modules, as the parser's configuration file holds it.
    /// </summary>
    public sealed class TaxonomyConfigurationReaderTests
    {
        [Fact]
        public void Each_entry_point_is_found_under_the_input_folder_by_its_taxonomy_name()
        {
            var configPath = Path.GetTempFileName();
            File.WriteAllText(configPath, @"<TaxonomyList>
  <TaxonomyListItem Name=""esef"" TaxonomyType=""FreeFormat""><TaxonomyInfo>
    <Module Name=""Full"" LanguageCodesListString=""en; de""><EntryPoint Name=""Main"" XsdShortPath=""full.xsd"" UniqueId=""00000000-0000-0000-0000-000000000001""/></Module>
  </TaxonomyInfo></TaxonomyListItem>
</TaxonomyList>");
            try
            {
                var item = TaxonomyConfigurationReader.GetTaxonomyListItems(configPath, "input").Single();

                Assert.Equal(TaxonomyType.FreeFormat, item.TaxonomyType);
                var module = item.TaxonomyInfo.Modules.Single();
                // The module's UniqueId is taken from its entry point, so it is not left empty.
                Assert.NotEqual(Guid.Empty, module.UniqueId);
                // The semicolon-separated "en; de" comes back split, with the spaces trimmed.
                Assert.Equal(new[] { "en", "de" }, module.LanguageCodes);
                // The full path is the input folder, then the taxonomy's Name, then the entry
                // point's XsdShortPath.
                Assert.Equal(Path.Combine("input", "esef", "full.xsd"), module.EntryPoints.Single().XsdFullPath);
            }
            finally
            {
                // Runs even when an assertion fails, so no temp file is left behind.
                File.Delete(configPath);
            }
        }
    }
}
