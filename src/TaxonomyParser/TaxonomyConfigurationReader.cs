/*
 * Reads a taxonomy list configuration file in two ways. The first deserializes it with
 * XmlSerializer, then gives each module a fresh Guid and sets each entry point's root and XSD
 * paths under a folder named after its taxonomy inside the input path. The second loads the same
 * file as an XDocument and returns the raw TaxonomyConfiguration element of one named list item.
 * It throws FileLoadException when that item is found but has no such element.
 */
#region

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using TaxonomyParser.TaxonomyConfiguration.Models;

#endregion

namespace TaxonomyParser
{
  public static class TaxonomyConfigurationReader
  {
    public static IList<TaxonomyListItem> GetTaxonomyListItems(string configPath, string inputPath)
    {
      var taxonomyList = Load<TaxonomyList>(configPath);
      foreach (var taxonomyListItem in taxonomyList.TaxonomyListItems)
      {
        ConfigureTaxonomyModules(taxonomyListItem.TaxonomyInfo.Modules, taxonomyListItem.Name, inputPath);
      }
      return taxonomyList.TaxonomyListItems;
    }

    public static XElement GetTaxonomyConfiguration(string configPath, string taxonomyName)
    {
      var element = GetTaxonomyListItem(configPath, taxonomyName).Element("TaxonomyConfiguration");

      return element ?? throw new FileLoadException("Invalid configuration file");
    }

    public static T Load<T>(string path)
    {
      // The root element name comes from typeof(T).Name in no namespace, so Load<TaxonomyList>
      // expects a root element named TaxonomyList.
      var serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(typeof(T).Name) { Namespace = string.Empty });
      using (FileStream stream = File.OpenRead(path))
      {
        return (T)serializer.Deserialize(stream);
      }
    }

    private static void ConfigureTaxonomyModules(IEnumerable<TaxonomyModule> modules, string taxonomyName, string inputPath)
    {
      foreach (var module in modules)
      {
        module.UniqueId = System.Guid.NewGuid();
        foreach (var entryPoint in module.EntryPoints)
        {
          // Example: inputPath "in", taxonomy name "fr" and XsdShortPath "a.xsd" give root "in/fr"
          // and full path "in/fr/a.xsd", using the platform separator.
          entryPoint.TaxonomyRootPath = Path.Combine(inputPath, taxonomyName);
          entryPoint.XsdFullPath = Path.Combine(entryPoint.TaxonomyRootPath, entryPoint.XsdShortPath);
        }
      }
    }

    private static XElement GetTaxonomyListItem(string configPath, string taxonomyName)
    {
      XElement doc = XDocument.Load(configPath).Root;
      // Single throws InvalidOperationException when no item or more than one item has the name.
      // The null check below therefore only catches a document without a root.
      var element = doc?.Elements("TaxonomyListItem").Single(el => el.Attribute("Name")?.Value == taxonomyName);
      if (element != null)
      {
        return element;
      }

      throw new FileLoadException("Invalid configuration file");
    }
  }
}
