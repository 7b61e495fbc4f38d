/*
 * Loads an XBRL taxonomy from its root schema. Every reachable schema goes into the taxonomy's
 * ReferenceDocuments, keyed by local path or URI, and each linkbase goes into the collection for
 * its type. ParseImportDirectives follows schema imports and includes recursively. LoadTaxonomy
 * then keeps scanning every collected schema for linkbaseRefs of the five linkbase types, and
 * files those linkbases point to through roleRef and loc elements are added with their imports in
 * turn. All reads go through GetXDocument, which uses a local file, a copy under the taxonomy
 * folder, or an HTTP download cached in a process-wide Temp folder. Unreadable documents are
 * logged and skipped, except the root schema and linkbases, which throw.
 */
using Common.Helpers;

#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Common.Extensions;
using Prism.Logging;
using TaxonomyData;
using Common.Logging;

#endregion

namespace TaxonomyParser
{
  public class TaxonomyReader
  {
    /// <summary>
    /// Milliseconds, as HttpWebRequest.Timeout takes them, so 100000 is 100 seconds.
    /// </summary>
    private const int WebRequestTimeout = 100000;
    /// <summary>
    /// Relative to the current working directory. The static constructor empties and recreates it,
    /// and DeleteTempFiles removes it.
    /// </summary>
    private const string TempFolderName = "Temp";
    private static readonly ILoggerFacade Logger;
    /// <summary>
    /// Maps an original URI location to the temp file its download was saved to, so GetXDocument
    /// reads that copy on later requests. It is static and so shared by every reader in the
    /// process.
    /// </summary>
    private static readonly IDictionary<string, string> DownloadedFiles;
    private static readonly Encoding XDocumentEncoding;
    /// <summary>
    /// Source of the numeric temp file names; GetTempFilePath post-increments it.
    /// </summary>
    private static int _tempFileCounter;
    private readonly Taxonomy _taxonomy;
    private readonly TaxonomyType _taxonomyType;

    public Taxonomy LoadTaxonomy()
    {
      // Nothing else can be resolved without the root schema, so failing to read it aborts the
      // load.
      var taxonomyDoc = GetXDocument(_taxonomy.TaxonomyRootSchemaPath, _taxonomy.TaxonomyFolderPath);
      if (taxonomyDoc == null)
        throw new InvalidOperationException("Taxonomy schema could not be read: " + _taxonomy.TaxonomyRootSchemaPath);
      // Registered before its imports are parsed, so an import that resolves to the same key is
      // not loaded again.
      _taxonomy.ReferenceDocuments.Add(_taxonomy.TaxonomyRootSchemaPath, new TaxonomySchema
      {
        Document = taxonomyDoc,
        AbsoluteDirectoryPath = Path.GetDirectoryName(_taxonomy.TaxonomyRootSchemaPath),
        Filename = Path.GetFileName(_taxonomy.TaxonomyRootSchemaPath)
      });
      ParseImportDirectives(taxonomyDoc, _taxonomy.TaxonomyRootSchemaPath);

      // Get linkbase references added. Multiple iterations are needed, because taxonomies might provide new references when parsing processed documents
      int previousReferencedDocCount = 0;
      // Starting at 0 against 1 forces the first pass, and the loop stops after a pass that adds
      // no new documents. Example: root plus two imports gives 3; if pass one adds two implicit
      // schemas, the count becomes 5; pass two adds none and the loop ends.
      int currentReferencedDocCount = 1;
      while (previousReferencedDocCount != currentReferencedDocCount)
      {
        previousReferencedDocCount = _taxonomy.ReferenceDocuments.Values.Count;
        // ToList snapshots the values because the parsing below adds to ReferenceDocuments.
        // Schemas from earlier passes are scanned again, so their linkbases are read again on
        // every pass.
        foreach (var referenceSource in _taxonomy.ReferenceDocuments.Values.ToList())
        {
          // parse all linkbaseRef's for each type
          ParseLinkbaseRefs(referenceSource, _taxonomy.TaxonomyFolderPath, LinkbaseType.Presentation);
          ParseLinkbaseRefs(referenceSource, _taxonomy.TaxonomyFolderPath, LinkbaseType.Calculation);
          ParseLinkbaseRefs(referenceSource, _taxonomy.TaxonomyFolderPath, LinkbaseType.Definition);
          ParseLinkbaseRefs(referenceSource, _taxonomy.TaxonomyFolderPath, LinkbaseType.Reference);
          ParseLinkbaseRefs(referenceSource, _taxonomy.TaxonomyFolderPath, LinkbaseType.Label);
        }

        currentReferencedDocCount = _taxonomy.ReferenceDocuments.Values.Count;

        Logger.Debug("Running implicit link parsing...");
      }

      return _taxonomy;
    }

    /// <summary>
    /// Recursively removes the Temp folder with all downloaded copies, and does nothing when it is
    /// absent.
    /// </summary>
    public static void DeleteTempFiles()
    {
      if (!Directory.Exists(TempFolderName))
        return;
      Directory.Delete(TempFolderName, true);
    }

    /// <summary>
    /// Runs once per process, before the first use of TaxonomyReader. It pairs an emptied Temp
    /// folder with a counter starting at 0 and an empty DownloadedFiles map.
    /// </summary>
    static TaxonomyReader()
    {
      Logger = new NLogLogger();
      DownloadedFiles = new Dictionary<string, string>();
      XDocumentEncoding = Encoding.UTF8;

      DeleteTempFiles();
      Directory.CreateDirectory(TempFolderName);
    }

    /// <summary>
    /// Only records paths; nothing is read until LoadTaxonomy is called.
    /// </summary>
    public TaxonomyReader(string taxonomyRootSchemaPath, string taxonomyFolderPath, TaxonomyType taxonomyType)
    {
      _taxonomy = new Taxonomy
      {
        TaxonomyRootSchemaPath = taxonomyRootSchemaPath,
        RootTaxonomyRelativePath = Path.GetDirectoryName(taxonomyRootSchemaPath),
        TaxonomyFolderPath = taxonomyFolderPath
      };

      _taxonomyType = taxonomyType;
    }

    /// <summary>
    /// Resolves each xsd:import and xsd:include schemaLocation against the importing document's
    /// directory and recursively loads any target not yet in ReferenceDocuments. Local pairs become
    /// full file paths. When either side is a URI, the location is made into a URI, and
    /// ShouldLoadUrl filters it. Targets that cannot be read are skipped.
    /// </summary>
    private void ParseImportDirectives(XDocument taxonomyDoc, string taxonomyDocPath)
    {
      var importXName = XNameHelper.GetXName(Namespaces.Xsd, "import");
      var schemaElement = taxonomyDoc.Element(XNameHelper.GetXName(Namespaces.Xsd, "schema"));
      var importElementContainers = new List<XElement>();
      if (schemaElement != null)
      {
        importElementContainers.AddRange(schemaElement.Elements(importXName));
        importElementContainers.AddRange(schemaElement.Elements(XNameHelper.GetXName(Namespaces.Xsd, "include")));
        foreach (var importElementContainer in importElementContainers)
        {
          var schemeLocation = importElementContainer.Attribute("schemaLocation").Value;
          var schemeLocationCorrect = UriHelper.ReplaceAllSlashesWithDoubleBackslashes(schemeLocation);
          var contains = taxonomyDocPath.Contains(@"\");
          char taxSeparator = contains ? '\\' : '/';
          var taxonomyDir = UriHelper.DoesContainProtocol(taxonomyDocPath)
            ? taxonomyDocPath.Substring(0, taxonomyDocPath.LastIndexOf(taxSeparator) + 1)
            : Path.GetDirectoryName(taxonomyDocPath);
          // Taken only when neither the location nor the importing directory has a protocol.
          // Relative imports inside a downloaded schema therefore go to the URI branch.
          if (!UriHelper.DoesContainProtocol(schemeLocationCorrect) & !UriHelper.DoesContainProtocol(taxonomyDir))
          {
            var absolutePath = Path.GetFullPath(Path.Combine(taxonomyDir, schemeLocationCorrect));
            // Any full path containing ".xml" is skipped. The ContainsKey test stops repeat loads
            // and breaks import cycles.
            if (!absolutePath.Contains(".xml") && !_taxonomy.ReferenceDocuments.ContainsKey(absolutePath))
            {
              var referenceDoc = GetXDocument(absolutePath, _taxonomy.TaxonomyFolderPath);
              if (referenceDoc == null)
                continue;
              // Added before recursing, so a schema that imports this one back finds the key and
              // stops.
              _taxonomy.ReferenceDocuments.Add(absolutePath, new TaxonomySchema
              {
                Document = referenceDoc,
                AbsoluteDirectoryPath = Path.GetDirectoryName(absolutePath),
                Filename = Path.GetFileName(absolutePath)
              });
              ParseImportDirectives(referenceDoc, absolutePath);
            }
          }
          else
          {
            if (!UriHelper.DoesContainProtocol(schemeLocation))
            {
              // A relative location inside a remote schema is combined with the remote directory,
              // and the result serves as both the cache key and the fetch address.
              schemeLocation = UriHelper.GetAbsoluteUriPath(taxonomyDir, schemeLocation);
            }
            // Schemas on the listed standard hosts are never fetched.
            if (ShouldLoadUrl(schemeLocation) && !_taxonomy.ReferenceDocuments.ContainsKey(schemeLocation))
            {
              var referenceDoc = GetXDocument(schemeLocation, _taxonomy.TaxonomyFolderPath);
              if (referenceDoc == null)
                continue;
              var absoluteDirPath = Path.GetDirectoryName(schemeLocation);
              _taxonomy.ReferenceDocuments.Add(schemeLocation, new TaxonomySchema
              {
                Document = referenceDoc,
                AbsoluteDirectoryPath = UriHelper.NormalizeSlashes(absoluteDirPath),
                Filename = Path.GetFileName(schemeLocation)
              });
              ParseImportDirectives(referenceDoc, schemeLocation);
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the parsed document, or null after logging any exception. A URI downloaded earlier
    /// is read from its temp copy. Otherwise a URI is first looked for as a file under
    /// taxonomyFolderPath, built from its protocol-free form, and only then downloaded, saved to
    /// Temp and recorded in DownloadedFiles.
    /// </summary>
    private XDocument GetXDocument(string uriLocation, string taxonomyFolderPath)
    {
      try
      {
        // This one-argument TryGetValue yields the cached temp path or null. A previously
        // downloaded URI thus becomes a local path and takes the file branch.
        var uri = DownloadedFiles.TryGetValue(uriLocation) ?? uriLocation;
        string taxonomyDocAsString;
        if (!UriHelper.DoesContainProtocol(uri))
        {
          taxonomyDocAsString = File.ReadAllText(uri, XDocumentEncoding);
        }
        else
        {
          var possibleStoragePath = Path.Combine(taxonomyFolderPath, UriHelper.ReplaceAllSlashesWithDoubleBackslashes(UriHelper.RemoveProtocol(uriLocation)));
          if (File.Exists(possibleStoragePath))
          {
            taxonomyDocAsString = File.ReadAllText(possibleStoragePath, XDocumentEncoding);
          }
          else
          {
            var correctlyFormattedUriLocation = UriHelper.ReplaceAllDoubleBackslashesWithSlashes(uriLocation);
            if (!UriHelper.DoesContainProtocol(correctlyFormattedUriLocation))
            {
              correctlyFormattedUriLocation = UriHelper.NormalizeSlashes(correctlyFormattedUriLocation);
            }
            taxonomyDocAsString = DownloadFileAsString(correctlyFormattedUriLocation, XDocumentEncoding);
            if (taxonomyDocAsString == null)
              return null;

            // The map entry and temp copy are only written after a successful download, and the
            // downloaded string itself is what gets parsed.
            var tempFilePath = GetTempFilePath();
            DownloadedFiles.Add(uriLocation, tempFilePath);

            CreateFile(tempFilePath, taxonomyDocAsString);
          }
        }

        if (_taxonomyType == TaxonomyType.Poland)
        {
          // Special case for Poland taxonomy.
          taxonomyDocAsString = taxonomyDocAsString.Replace("xmlns:find=\"http://eiopa.europa.eu/xbrl/ext/filing-indicators\"", "xmlns:find=\"http://www.eurofiling.info/xbrl/ext/filing-indicators\"");

          // Applied on every read for this type, including temp copies. Those copies hold the
          // unmodified text, so the rewrite repeats each time.
          taxonomyDocAsString = ReplaceSpacesFromTagBoundaries(taxonomyDocAsString);
        }

        // Read, download and parse failures all reach the catch and yield null; callers decide
        // whether null is fatal.
        return XDocument.Parse(taxonomyDocAsString);
      }
      catch (Exception e)
      {
        Logger.WarnHigh("Exception message: " + e.Message);

        return null;
      }
    }

    /// <summary>
    /// Plain text replacement over the whole document, so the same character pairs inside text or
    /// attribute values change too, e.g. "a &lt; b" becomes "a &lt;b".
    /// </summary>
    private string ReplaceSpacesFromTagBoundaries(string fileAsString)
    {
      return fileAsString
        .Replace("< ", "<")
        .Replace("</ ", "</")
        .Replace(" >", ">")
        .Replace(" />", "/>");
    }

    /// <summary>
    /// Returns the response body decoded with the given encoding. On a failed or timed-out request
    /// or a missing stream, it logs a warning and returns null instead of throwing.
    /// </summary>
    private static string DownloadFileAsString(string uri, Encoding encoding)
    {
      try
      {
        var webRequest = WebRequest.CreateHttp(uri);
        webRequest.Timeout = WebRequestTimeout;
        webRequest.ProtocolVersion = HttpVersion.Version10;
        using (var response = (HttpWebResponse)webRequest.GetResponse())
        {
          var stream = response.GetResponseStream();
          if (stream == null)
          {
            Logger.WarnHigh("Error occurred while trying to retrieve a file from " + uri);
            return null;
          }
          else
          using (var streamReader = new StreamReader(stream, encoding))
          {
            Logger.Debug("Downloaded file from " + uri);
            return streamReader.ReadToEnd();
          }
        }
      }
      catch (Exception e)
      {
        Logger.WarnHigh("Error occurred while trying to retrieve a file from " + uri + ". Message: " + e.Message);
        return null;
      }
    }

    private static string GetTempFilePath()
    {
      // Names run 0, 1, 2 and so on inside Temp, and the static counter is shared by all readers.
      return Path.Combine(TempFolderName, (_tempFileCounter++).ToString());
    }

    private static void CreateFile(string fileName, string information)
    {
      using (var streamWriter = File.CreateText(fileName))
      {
        streamWriter.Write(information);
      }
    }

    private bool ShouldLoadUrl(string schemaLocation)
    {
      var retval = true;
      var conditions = new List<string>();
      conditions.Add("xbrl.org/2003");
      conditions.Add("xbrl.org/2004");
      conditions.Add("xbrl.org/2005");
      conditions.Add("xbrl.org/lrr/");
      conditions.Add("w3.org");
      foreach (var condiiton in conditions.Where(x => schemaLocation.Contains(x)))
      {
        retval = false;
      }
      return retval;
    }

    /// <summary>
    /// Scans the first xsd:annotation/xsd:appinfo of a schema for linkbaseRefs whose role matches
    /// the type. Each href is resolved against the schema's directory, and the linkbase is loaded
    /// (throwing if unreadable), stored by type and scanned for implicit file links. A document
    /// whose root is not xsd:schema throws ArgumentException.
    /// </summary>
    private void ParseLinkbaseRefs(TaxonomySchema taxonomy, string taxonomyFolderPath, LinkbaseType type)
    {
      var schema = taxonomy.Document.Element(XNameHelper.GetXName(Namespaces.Xsd, "schema"));
      if (schema == null)
      {
        throw new ArgumentException(@"TaxonomySchema did not contain a schema!");
      }
      var annotation = schema.Element(XNameHelper.GetXName(Namespaces.Xsd, "annotation"));
      if (annotation == null)
      {
        return;
      }
      var appinfo = annotation.Element(XNameHelper.GetXName(Namespaces.Xsd, "appinfo"));
      if (appinfo == null)
      {
        return;
      }
      var linkbaseRefs = appinfo.Elements(XNameHelper.GetXName(Namespaces.link, "linkbaseRef")).ToList();

      var specificLinkbaseRefs = GetTypeSpecificLinkbaseRefs(linkbaseRefs, GetLinkbaseTypeRole(type));

      // Label also takes refs with the generic LinkbaseRef role, so such refs are parsed only as
      // label linkbases.
      if (type == LinkbaseType.Label)
      {
        specificLinkbaseRefs.AddRange(GetTypeSpecificLinkbaseRefs(linkbaseRefs, "http://www.xbrl.org/2003/role/LinkbaseRef"));
      }

      foreach (var reference in specificLinkbaseRefs)
      {
        var linkLocation = reference.Attribute(XNameHelper.GetXName(Namespaces.xlink, "href")).Value;
        linkLocation = UriHelper.ReplaceAllSlashesWithDoubleBackslashes(linkLocation);

        // A URI result is built when either the schema directory or the href has a protocol;
        // otherwise a full local path is built.
        var isValid = UriHelper.DoesContainProtocol(taxonomy.AbsoluteDirectoryPath) || UriHelper.DoesContainProtocol(linkLocation);
        string linkAbsolutePath;

        if (isValid)
        {
          linkAbsolutePath = UriHelper.DoesContainProtocol(linkLocation)
            ? UriHelper.ReplaceAllDoubleBackslashesWithSlashes(linkLocation)
            : UriHelper.GetFullUriPath(taxonomy.AbsoluteDirectoryPath, linkLocation);
        }
        else
        {
          linkAbsolutePath = Path.GetFullPath(Path.Combine(taxonomy.AbsoluteDirectoryPath, linkLocation));
        }

        // Absolute hrefs are fetched in their backslash-converted form and relative ones by their
        // resolved path. linkAbsolutePath is the collection key in both cases.
        var linkbaseDocument = GetXDocument(UriHelper.DoesContainProtocol(linkLocation) ? linkLocation : linkAbsolutePath, taxonomyFolderPath);
        if (linkbaseDocument == null)
          throw new InvalidOperationException("Linkbase could not be read: " + linkAbsolutePath);
        AddLinkbaseDocumentToTaxonomy(linkbaseDocument, linkAbsolutePath, type);
        ParseLinkbaseDocumentForImplicitFileLinks(linkbaseDocument, UriHelper.DoesContainProtocol(linkLocation) ? linkLocation : linkAbsolutePath, taxonomyFolderPath, type);
      }
    }

    /// <summary>
    /// Attributes skips elements without xlink:role, so such linkbaseRefs never match any type, and
    /// matching is exact string equality.
    /// </summary>
    private static ICollection<XElement> GetTypeSpecificLinkbaseRefs(IEnumerable<XElement> linkbaseRefs, string linkbaseTypeSchemaRole)
    {
      return linkbaseRefs.Attributes(XNameHelper.GetXName(Namespaces.xlink, "role")).Where(x => x.Value == linkbaseTypeSchemaRole).Select(x => x.Parent).ToList();
    }

    /// <summary>
    /// Gathers link:roleRef children of the linkbase root and link:loc elements inside the type's
    /// extended links. It takes each distinct file reference and loads unknown targets without
    /// ".xml" as reference documents, then follows their imports. Entries added here make
    /// LoadTaxonomy run another pass. Unreadable targets are skipped, not thrown.
    /// </summary>
    private void ParseLinkbaseDocumentForImplicitFileLinks(XDocument linkbaseDocument, string linkAbsolutePath, string taxonomyFolderPath, LinkbaseType type)
    {
      foreach (var linkbaseElement in linkbaseDocument.Elements(XNameHelper.GetXName(Namespaces.link, "linkbase")))
      {
        var linksWithFileReferences = linkbaseElement.Elements(XNameHelper.GetXName(Namespaces.link, "roleRef")).ToList();

        var implicitLinksCapableElements = GetTypeSpecificLinks(type, linkbaseElement).Select(link => link.Elements(XNameHelper.GetXName(Namespaces.link, "loc")));

        foreach (var implicitLinkCapableElement in implicitLinksCapableElements)
        {
          linksWithFileReferences.AddRange(implicitLinkCapableElement);
        }

        var uniqueHrefs = GetUniqueHrefs(linksWithFileReferences);
        foreach (var href in uniqueHrefs)
        {
          var resolvedHref = href;
          // href is tested before backslash conversion, while resolvedHref may later be rewritten to an
          // absolute URI.
          if (!UriHelper.DoesContainProtocol(href) & !UriHelper.DoesContainProtocol(linkAbsolutePath))
          {
            resolvedHref = UriHelper.ReplaceAllSlashesWithDoubleBackslashes(resolvedHref);
            // Example: linkbase "C:\t\lab.xml" and href "../s.xsd" give "C:\s.xsd".
            var absolutePath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(linkAbsolutePath), resolvedHref));
            if (!absolutePath.Contains(".xml") && !_taxonomy.ReferenceDocuments.ContainsKey(absolutePath))
            {
              var linkDoc = GetXDocument(absolutePath, taxonomyFolderPath);
              if (linkDoc == null)
                continue;
              _taxonomy.ReferenceDocuments.Add(absolutePath, new TaxonomySchema
              {
                Document = linkDoc,
                AbsoluteDirectoryPath = Path.GetDirectoryName(absolutePath),
                Filename = Path.GetFileName(absolutePath)
              });
              ParseImportDirectives(linkDoc, absolutePath);
            }
          }
          else if (ShouldLoadUrl(href))
          {
            if (UriHelper.DoesContainProtocol(linkAbsolutePath) && !UriHelper.DoesContainProtocol(resolvedHref))
            {
              linkAbsolutePath = UriHelper.ReplaceAllDoubleBackslashesWithSlashes(linkAbsolutePath);
              var taxonomyDir = linkAbsolutePath.Substring(0, linkAbsolutePath.LastIndexOf('/') + 1);
              resolvedHref = UriHelper.GetFullUriPath(taxonomyDir, resolvedHref);
            }
            // The ".xml" test uses the original href, and the key test uses resolvedHref.
            if (!href.Contains(".xml") && !_taxonomy.ReferenceDocuments.ContainsKey(resolvedHref))
            {
              var linkDoc = GetXDocument(resolvedHref, taxonomyFolderPath);
              if (linkDoc != null)
              {
                _taxonomy.ReferenceDocuments.Add(resolvedHref, new TaxonomySchema
                {
                  Document = linkDoc,
                  AbsoluteDirectoryPath = Path.GetDirectoryName(resolvedHref),
                  Filename = Path.GetFileName(resolvedHref)
                });
                ParseImportDirectives(linkDoc, resolvedHref);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Keeps the part before "#", so "a.xsd#c1" and "a.xsd#c2" both become "a.xsd" and each file is
    /// visited once per linkbase element.
    /// </summary>
    private IEnumerable<string> GetUniqueHrefs(IEnumerable<XElement> implicitLinksCapableElements)
    {
      return implicitLinksCapableElements.Select(e => e.Attribute(XNameHelper.GetXName(Namespaces.xlink, "href")).Value.Split("#").First()).Distinct();
    }

    /// <summary>
    /// Only direct children of the link:linkbase element are returned.
    /// </summary>
    private static IEnumerable<XElement> GetTypeSpecificLinks(LinkbaseType type, XElement linkbaseElement)
    {
      switch (type)
      {
        case LinkbaseType.Presentation:
          return linkbaseElement.Elements(XNameHelper.GetXName(Namespaces.link, "presentationLink"));

        case LinkbaseType.Reference:
          return linkbaseElement.Elements(XNameHelper.GetXName(Namespaces.link, "referenceLink"));

        case LinkbaseType.Label:
          return linkbaseElement.Elements(XNameHelper.GetXName(Namespaces.link, "labelLink"));

        case LinkbaseType.Definition:
          return linkbaseElement.Elements(XNameHelper.GetXName(Namespaces.link, "definitionLink"));

        case LinkbaseType.Calculation:
          return linkbaseElement.Elements(XNameHelper.GetXName(Namespaces.link, "calculationLink"));

        default:
          throw new ArgumentOutOfRangeException(nameof(type), type, string.Format("Invalid Linkbase Type: {0}", type));
      }
    }

    /// <summary>
    /// Stores the linkbase under its resolved path in the matching collection; other type values
    /// are ignored rather than thrown.
    /// </summary>
    private void AddLinkbaseDocumentToTaxonomy(XDocument linkbaseDocument, string linkAbsolutePath, LinkbaseType type)
    {
      switch (type)
      {
        case LinkbaseType.Calculation:
          _taxonomy.CalculationLinkBase.AddIfDoesNotContain(linkAbsolutePath, linkbaseDocument);
          return;

        case LinkbaseType.Definition:
          _taxonomy.DefinitionLinkBase.AddIfDoesNotContain(linkAbsolutePath, linkbaseDocument);
          return;

        case LinkbaseType.Label:
          _taxonomy.LabelLinkBase.AddIfDoesNotContain(linkAbsolutePath, linkbaseDocument);
          return;

        case LinkbaseType.Presentation:
          _taxonomy.PresentationLinkBase.AddIfDoesNotContain(linkAbsolutePath, linkbaseDocument);
          return;

        case LinkbaseType.Reference:
          _taxonomy.ReferenceLinkBase.AddIfDoesNotContain(linkAbsolutePath, linkbaseDocument);
          return;

        default:
          return;
      }
    }

    /// <summary>
    /// Role URIs are compared exactly, including case, by GetTypeSpecificLinkbaseRefs.
    /// </summary>
    private static string GetLinkbaseTypeRole(LinkbaseType type)
    {
      switch (type)
      {
        case LinkbaseType.Presentation:
          return "http://www.xbrl.org/2003/role/presentationLinkbaseRef";

        case LinkbaseType.Calculation:
          return "http://www.xbrl.org/2003/role/calculationLinkbaseRef";

        case LinkbaseType.Reference:
          return "http://www.xbrl.org/2003/role/referenceLinkbaseRef";

        case LinkbaseType.Definition:
          return "http://www.xbrl.org/2003/role/definitionLinkbaseRef";

        case LinkbaseType.Label:
          return "http://www.xbrl.org/2003/role/labelLinkbaseRef";

        default:
          throw new ArgumentOutOfRangeException(nameof(type), type, "Invalid Linkbase Type");
      }
    }
  }
}
