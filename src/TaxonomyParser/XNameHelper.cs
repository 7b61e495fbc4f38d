/*
 * Builds element and attribute names in the "{namespace}local" form from a Namespaces value or a
 * namespace string, and maps each Namespaces value to its URI. It also maps XML Schema built-in
 * type names to .NET type names. The strings convert implicitly to XName when passed to LINQ to
 * XML calls such as Element and Attribute.
 */
#region

using System;
using System.Linq;
using TaxonomyData;

#endregion

namespace TaxonomyParser
{
  public static class XNameHelper
  {
    public static string GetXName(Namespaces ns, string element)
    {
      return '{' + GetNamespaceString(ns) + '}' + element;
    }

    public static string GetXName(string @namespace, string element)
    {
      return '{' + @namespace + '}' + element;
    }

    /// <summary>
    /// Any value outside the nine handled cases throws ArgumentOutOfRangeException, so adding an
    /// enum member needs a case here.
    /// </summary>
    public static string GetNamespaceString(Namespaces ns)
    {
      switch (ns)
      {
        case Namespaces.Xsd:
          return "http://www.w3.org/2001/XMLSchema";

        case Namespaces.Xbrli:
          return "http://www.xbrl.org/2003/instance";

        case Namespaces.xlink:
          return "http://www.w3.org/1999/xlink";

        case Namespaces.link:
          return "http://www.xbrl.org/2003/linkbase";

        case Namespaces.xbrldt:
          return "http://xbrl.org/2005/xbrldt";

        case Namespaces.xml:
          return "http://www.w3.org/XML/1998/namespace";

        case Namespaces.utr:
          return "http://www.xbrl.org/2009/utr";

        case Namespaces.gen:
          return "http://xbrl.org/2008/generic";

        case Namespaces.label:
          return "http://xbrl.org/2008/label";

        default:
          throw new ArgumentOutOfRangeException(nameof(ns), ns, string.Format("Unknown namespace: {0}", ns));
      }
    }

    /// <summary>
    /// Returns a .NET type name for a type written as "name" or "prefix:name". A null taxonomy, a
    /// prefix bound to a namespace other than XML Schema, or an unmapped name returns the input
    /// unchanged. Example: "xs:decimal" with xs bound to the XML Schema URI gives "System.Decimal",
    /// while "ns:decimal" bound elsewhere stays "ns:decimal".
    /// </summary>
    internal static string GetPOCOTypeForXsdType(string typeNCName, Taxonomy taxonomy)
    {
      var typeAfterMapping = typeNCName;

      if (taxonomy == null)
      {
        return typeAfterMapping;
      }

      var namespaces = taxonomy.ReferencedNamespaces;
      var nsXSD = GetNamespaceString(Namespaces.Xsd);
      var typeNCNameParts = typeNCName.Split(':');
      var isTypeValid = true;
      var nsAlias = string.Empty;
      var valueType = string.Empty;

      // The prefix is looked up by alias among the taxonomy's ReferencedNamespaces, and Single
      // throws unless exactly one namespace has it. A name with two or more colons takes the else
      // branch and uses only the text before the first colon.
      if (typeNCNameParts.Count() == 2)
      {
        nsAlias = typeNCNameParts[0];

        valueType = typeNCNameParts[1];

        var ns = namespaces
            .Where(ns2 => ns2.Alias == nsAlias)
            .Select(ns2 => ns2.Uri)
            .Single();

        if (nsXSD != ns)
        {
          isTypeValid = false;
        }
      }
      else
      {
        valueType = typeNCNameParts[0];
      }

      if (isTypeValid)
      {
        // Matching is case-sensitive. Every integer-family name maps to System.Int32, base64Binary
        // and hexBinary map to System.Byte, and every date, time and duration name maps to
        // System.DateTime.
        switch (valueType)
        {
          case "ENTITIES":
          case "ENTITY":
          case "ID":
          case "IDREF":
          case "IDREFS":
          case "language":
          case "Name":
          case "NCName":
          case "NMTOKEN":
          case "NMTOKENS":
          case "normalizedString":
          case "token":
          case "string":
            typeAfterMapping = "System.String";
            break;

          case "byte":
            typeAfterMapping = "System.Byte";
            break;

          case "decimal":
            typeAfterMapping = "System.Decimal";
            break;

          case "int":
            typeAfterMapping = "System.Int32";
            break;

          case"integer":
            typeAfterMapping = "System.Int32";
            break;

          case "long":
            typeAfterMapping = "System.Int64";
            break;

          case "negativeInteger":
            typeAfterMapping = "System.Int32";
            break;

          case "nonNegativeInteger":
            typeAfterMapping = "System.Int32";
            break;

          case "nonPositiveInteger":
            typeAfterMapping = "System.Int32";
            break;

          case "positiveInteger":
            typeAfterMapping = "System.Int32";
            break;

          case "short":
            typeAfterMapping = "System.Int16";
            break;

          case "unsignedLong":
            typeAfterMapping = "System.UInt64";
            break;

          case "unsignedInt":
            typeAfterMapping = "System.UInt32";
            break;

          case "unsignedShort":
            typeAfterMapping = "System.UInt16";
            break;

          case "unsignedByte":
            typeAfterMapping = "System.Byte";
            break;

          case "double":
            typeAfterMapping = "System.Double";
            break;

          case "float":
            typeAfterMapping = "System.Single";
            break;

          case "anyURI":
            typeAfterMapping = "System.Uri";
            break;

          case "base64Binary":
            typeAfterMapping = "System.Byte";
            break;

          case "boolean":
            typeAfterMapping = "System.Boolean";
            break;

          case "hexBinary":
            typeAfterMapping = "System.Byte";
            break;

          case "QName":
            typeAfterMapping = "System.String";
            break;

          case "date":
          case "dateTime":
          case "duration":
          case "gDay":
          case "gMonth":
          case "gMonthDay":
          case "gYear":
          case "gYearMonth":
          case "time":
            typeAfterMapping = "System.DateTime";
            break;
        }
      }

      return typeAfterMapping;
    }
  }
}
