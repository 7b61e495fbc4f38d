/*
 * Registers the contents of each schema referenced by a taxonomy in the taxonomy's shared
 * collections. It records namespace prefixes, raw xsd:element and link:roleType nodes keyed by
 * "schema path#id", and custom simple and complex types keyed by "alias:name".
 * ProcessTaxonomyElements drives this per schema, filling RawElementsByFile before it reads that
 * schema's complexTypes. This order matters because GetXbrlCustomTypeFromXElement looks up
 * typed-domain member declarations in that dictionary. Each type also gets an icon file name,
 * chosen first from its unprefixed type name and then from its converted base type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Common.Helpers;
using TaxonomyData;
using TaxonomyData.Enums;

namespace TaxonomyParser
{
    public static class TaxonomyElementProcessor
    {
        /// <summary>
        /// Maps unprefixed type local names to icon file names; GetDTRBasedIcon looks names up here
        /// before the system-type fallback is tried, and the lookup is case-sensitive because the
        /// default string comparer is used.
        /// </summary>
        internal static Dictionary<string, string> _dtrIcons = new Dictionary<string, string>
        {
            {"percentItemType", "Percent.png"},
            {"fixedItemType", "FixedItem.png"},
            {"domainItemType", "Barcode.png"},
            {"perShareItemType", "Decimal.png"},
            {"dateStringItemType", "Date.png"}
        };

        /// <summary>
        /// Processes the elements, role types and custom types of every referenced schema of the taxonomy
        /// </summary>
        public static void ProcessTaxonomyElements(this Taxonomy taxonomy)
        {
            // Keys already present in the taxonomy's dictionaries are skipped, so when two schemas
            // produce the same key, the schema enumerated first keeps its entry.
            foreach (var referenceDocument in taxonomy.ReferenceDocuments.Values)
            {
                // Builds the schema's absolute location, which prefixes every key below: a URI
                // when the directory carries a protocol, otherwise a full local path, e.g.
                // directory "C:\tax" and file "core.xsd" give "C:\tax\core.xsd".
                var taxonomyFilePath = UriHelper.DoesContainProtocol(referenceDocument.AbsoluteDirectoryPath)
                    ? UriHelper.GetFullUriPath(referenceDocument.AbsoluteDirectoryPath, referenceDocument.Filename)
                    : Path.GetFullPath(Path.Combine(referenceDocument.AbsoluteDirectoryPath, referenceDocument.Filename));
                var schemaNode = referenceDocument.Document.Element(XNameHelper.GetXName(Namespaces.Xsd, "schema"));
                var namespacesForSchema = GetNamespaceReferencessFromSchemaElement(schemaNode);
                AddNamespaceReferencesToTaxonomy(ref taxonomy, namespacesForSchema);
                // Needs a targetNamespace attribute and exactly one declared prefix bound to that
                // URI; Single throws when none or several match, and a missing attribute fails on
                // .Value.
                referenceDocument.TargetNamespace = namespacesForSchema
                    .Where(ns => ns.Uri == schemaNode.Attribute("targetNamespace").Value).Single();

                // Process xsd:elements
                var processedElements = schemaNode.Elements(XNameHelper.GetXName(Namespaces.Xsd, "element"))
                    .Where(element => element.Attribute("id") != null)
                    .Select(element => new
                    {
                        Element = element,
                        Id = element.Attribute("id").Value
                    });

                // Only elements carrying an id are registered, since the id forms the second half
                // of the key.
                foreach (var item in processedElements)
                {
                    string key;
                    // A typedDomainRef is split at its first '#': the part before it gives the
                    // file name and the part after it gives the element id.
                    if (item.Element.Attribute(XNameHelper.GetXName(Namespaces.xbrldt, "typedDomainRef")) != null)
                    {
                        var typedDomainRef = item.Element.Attribute(XNameHelper.GetXName(Namespaces.xbrldt, "typedDomainRef")).Value;
                        var hashLocation = typedDomainRef.IndexOf('#');
                        var fileName = Path.GetFileName(typedDomainRef.Substring(0, hashLocation));
                        var elementId = typedDomainRef.Substring(hashLocation + 1);

                        // Replace the partial with the full path
                        if (string.IsNullOrEmpty(fileName))
                        {
                            // A reference with no file part, e.g. "#myDomain", points into this
                            // same schema, so the attribute in the loaded XML is rewritten in
                            // place to "<schema path>#myDomain". Later readers of the element then
                            // see an absolute reference; references naming another file are left
                            // unchanged.
                            item.Element.Attribute(XNameHelper.GetXName(Namespaces.xbrldt, "typedDomainRef")).Value =
                                taxonomyFilePath + "#" + elementId;
                        }
                    }

                    // Element key is "<schema path>#<id>"; URI-based keys have their slashes
                    // normalized so they match the prefix built the same way in
                    // GetXbrlCustomTypeFromXElement.
                    key = taxonomyFilePath + "#" + item.Id;
                    if (UriHelper.DoesContainProtocol(key))
                    {
                        key = UriHelper.NormalizeSlashes(key);
                    }

                    if (!taxonomy.RawElementsByFile.ContainsKey(key))
                        taxonomy.RawElementsByFile.Add(key, item.Element);
                }

                // Process roleTypes
                var annotationElement = schemaNode.Element(XNameHelper.GetXName(Namespaces.Xsd, "annotation"));
                if (annotationElement != null)
                {
                    var appinfoElement = annotationElement.Element(XNameHelper.GetXName(Namespaces.Xsd, "appinfo"));
                    if (appinfoElement != null)
                    {
                        // Role types must carry an id, because .Value is read without a null
                        // check.
                        var processedRoleTypes = appinfoElement.Elements(XNameHelper.GetXName(Namespaces.link, "roleType"))
                            .Select(element => new
                            {
                                Element = element,
                                Id = element.Attribute("id").Value
                            });
                        foreach (var item in processedRoleTypes)
                        {
                            // Role type keys use the same "<schema path>#<id>" form but are not
                            // slash-normalized.
                            var key = string.Format("{0}#{1}", taxonomyFilePath, item.Id);
                            if (!taxonomy.RawRoleTypesByFile.ContainsKey(key))
                                taxonomy.RawRoleTypesByFile.Add(key, item.Element);
                        }
                    }
                }

                // Process xsd:complexType's
                foreach (var endElement in schemaNode.Elements(XNameHelper.GetXName(Namespaces.Xsd, "complexType")))
                {
                    // Runs after all of this schema's elements are in RawElementsByFile, which the
                    // typed-domain branch depends on when it resolves member refs in the target
                    // namespace.
                    var customType = GetXbrlCustomTypeFromXElement(referenceDocument.TargetNamespace, endElement, referenceDocument, taxonomy);
                    // The first type registered under a name is kept, and later definitions with
                    // that name are dropped.
                    if (!taxonomy.Types.ContainsKey(customType.TypeName))
                    {
                        taxonomy.Types.Add(customType.TypeName, customType);
                    }
                }

                // Process xsd:simpleTypes
                foreach (var endElement in schemaNode.Elements(XNameHelper.GetXName(Namespaces.Xsd, "simpleType")))
                {
                    var customType = GetXbrlCustomTypeFromXElement(referenceDocument.TargetNamespace, endElement, referenceDocument, taxonomy);
                    if (!taxonomy.Types.ContainsKey(customType.TypeName))
                    {
                        taxonomy.Types.Add(customType.TypeName, customType);
                    }
                }
            }
        }

        /// <summary>
        /// Builds an XbrlCustomType from an xsd:simpleType, or from an xsd:complexType with
        /// simpleContent, by reading its restriction facets. Any other complexType is turned into
        /// an XbrlTypedDomainTypeDefinition whose sequence members are resolved through
        /// taxonomy.RawElementsByFile. Finally it assigns an icon.
        /// </summary>
        public static XbrlCustomType GetXbrlCustomTypeFromXElement(NamespaceReference namespaceReference, XElement typeElement, TaxonomySchema schema, Taxonomy taxonomy)
        {
            XbrlCustomType newType = new XbrlCustomType();
            if (namespaceReference != null)
            {
                if (typeElement.Attribute("name") != null)
                {
                    // Type names are prefixed with the namespace alias, e.g. alias "tx" and name
                    // "percentItemType" give "tx:percentItemType"; without a reference or name
                    // attribute TypeName stays unset.
                    newType.TypeName = string.Format("{0}:{1}", namespaceReference.Alias, typeElement.Attribute("name").Value);
                }
            }

            // Both simpleContent complex types and plain simple types go through the same
            // restriction-reading path; anything else counts as a typed domain.
            XElement simpleTypeElement = null;
            // This is a complex type
            if (typeElement.Element(XNameHelper.GetXName(Namespaces.Xsd, "simpleContent")) != null)
            {
                simpleTypeElement = typeElement.Element(XNameHelper.GetXName(Namespaces.Xsd, "simpleContent"));
            }
            else if (typeElement.Name == XNameHelper.GetXName(Namespaces.Xsd, "simpleType"))
            {
                // This is a simple type
                simpleTypeElement = typeElement;
            }

            if (simpleTypeElement != null)
            {
                var restrictionElement = simpleTypeElement.Element(XNameHelper.GetXName(Namespaces.Xsd, "restriction"));
                // An xsd:restriction child with a base attribute is required here; the base XSD
                // type name is converted through GetPOCOTypeForXsdType.
                newType.BaseType = XNameHelper.GetPOCOTypeForXsdType(restrictionElement.Attribute("base").Value, taxonomy);
                foreach (var restriction in restrictionElement.Elements())
                {
                    string localName = restriction.Name.LocalName;
                    // A nested anonymous simpleType turns the type into an override: the converted
                    // base becomes the TypeName, BaseType is cleared, and the facets are read from
                    // the inner restriction instead.
                    if (localName == "simpleType")
                    {
                        newType.DefinesTypeOverride = true;
                        newType.TypeName = newType.BaseType;
                        newType.BaseType = string.Empty;
                        var genericRestrictionElement = restriction.Element(XNameHelper.GetXName(Namespaces.Xsd, "restriction"));
                        foreach (var item in genericRestrictionElement.Elements())
                        {
                            var innerLocalName = item.Name.LocalName;
                            var value = item.Attribute("value") != null ? item.Attribute("value").Value : null;
                            if (value != null)
                            {
                                // Facet element names are parsed case-insensitively into
                                // XsdTypeRestrictionType, so "maxLength" matches a MaxLength
                                // member; a facet name with no matching member makes Enum.Parse
                                // throw.
                                newType.Restrictions.Add(new XsdTypeRestriction()
                                {
                                    Type = (XsdTypeRestrictionType)Enum.Parse(typeof(XsdTypeRestrictionType), innerLocalName, true),
                                    Value = value
                                });
                            }
                        }
                    }
                    else
                    {
                        var value = restriction.Attribute("value") != null ? restriction.Attribute("value").Value : null;
                        // Facets without a value attribute are skipped rather than recorded.
                        if (value != null)
                        {
                            newType.Restrictions.Add(new XsdTypeRestriction()
                            {
                                Type = (XsdTypeRestrictionType)Enum.Parse(typeof(XsdTypeRestrictionType), localName, true),
                                Value = value
                            });
                        }
                    }
                }

                // A single enumeration facet is enough to treat the type as an enumeration, which
                // later selects the dropdown icon.
                if (newType.Restrictions.Any(r => r.Type == XsdTypeRestrictionType.Enumeration))
                {
                    newType.IsEnumeration = true;
                }
            }
            else
            {  // Check if XbrlTypedDomain type
                // Wraps the partly built type, so a name set above is carried into the
                // typed-domain definition.
                newType = new XbrlTypedDomainTypeDefinition(newType);
                var resultSequence = typeElement.Element(XNameHelper.GetXName(Namespaces.Xsd, "sequence"));
                if (resultSequence != null)
                {
                    foreach (var element in resultSequence.Elements(XNameHelper.GetXName(Namespaces.Xsd, "element")))
                    {
                        var sequenceMember = new XbrlTypedDomainItemDefinition();
                        // Each sequence entry must use ref="prefix:name"; the prefix decides
                        // whether the declaration is looked up locally.
                        sequenceMember.ItemName = element.Attribute("ref").Value;
                        string[] nsArray = sequenceMember.ItemName.Split(new char[] { ':' });
                        var ns = nsArray[0];
                        // If it's the target naamespace, find the type - else it should have been resolved
                        if (schema.TargetNamespace.Alias == ns)
                        {
                            // Get the element declaration
                            var schemaKeyPrefix = UriHelper.DoesContainProtocol(schema.AbsoluteDirectoryPath)
                                ? UriHelper.NormalizeSlashes(UriHelper.GetFullUriPath(schema.AbsoluteDirectoryPath, schema.Filename) + "#")
                                : Path.GetFullPath(Path.Combine(schema.AbsoluteDirectoryPath, schema.Filename)) + "#";
                            // Finds the one raw element of this schema whose name equals the ref's
                            // local part, matching keys by the same path prefix used when they
                            // were stored; Single throws when none or more than one matches.
                            XElement sourceElement = (from keyValuePair in taxonomy.RawElementsByFile
                                                      where keyValuePair.Key.StartsWith(schemaKeyPrefix, StringComparison.Ordinal) && keyValuePair.Value.Attribute("name").Value == nsArray[1]
                                                      select keyValuePair.Value).Single();

                            // Uses the element's type attribute, or else the base of its inline
                            // simpleType restriction, and then converts it to a POCO type name.
                            sequenceMember.Type = sourceElement.Attribute("type") != null ? sourceElement.Attribute("type").Value : GetTypeNameFromXElementSimpleType(sourceElement);
                            sequenceMember.Type = XNameHelper.GetPOCOTypeForXsdType(sequenceMember.Type, taxonomy);
                        }

                        // When minOccurs or maxOccurs are absent, the member keeps the default
                        // values of XbrlTypedDomainItemDefinition.
                        if (element.Attribute("minOccurs") != null)
                        {
                            sequenceMember.MinOccurs = int.Parse(element.Attribute("minOccurs").Value);
                        }

                        if (element.Attribute("maxOccurs") != null)
                        {
                            // "unbounded" is stored as int.MaxValue, so callers can compare it
                            // like any numeric bound.
                            if (element.Attribute("maxOccurs").Value != "unbounded")
                            {
                                sequenceMember.MaxOccurs = int.Parse(element.Attribute("maxOccurs").Value);
                            }
                            else
                            {
                                sequenceMember.MaxOccurs = int.MaxValue;
                            }
                        }

                        ((XbrlTypedDomainTypeDefinition)newType).SequenceMembers.Add(sequenceMember);
                    }
                }
            }

            // Icon choice: enumerations always get "Dropdown.png". Otherwise the type-name table
            // is tried first, e.g. "tx:percentItemType" gives "Percent.png", and the base type is
            // used only if that yields an empty string.
            if (newType.IsEnumeration)
            {
                newType.ImagePath = "Dropdown.png";
            }
            else
            {
                newType.ImagePath = GetDTRBasedIcon(newType.TypeName);
                if (string.IsNullOrEmpty(newType.ImagePath))
                {
                    newType.ImagePath = GetSystemTypeBasedIcon(newType.BaseType);
                }

                // "Barcode.png" comes only from domainItemType in the type-name table, so only
                // those types are flagged to show their image for abstract items.
                if (newType.ImagePath == "Barcode.png") // Typed dimension
                {
                    newType.UseImageForAbstract = true;
                }
            }

            return newType;
        }

        /// <summary>
        /// Maps a full CLR type name to an icon file; any unlisted name, including null, falls
        /// through every case and returns an empty string.
        /// </summary>
        public static string GetSystemTypeBasedIcon(string baseTypeName)
        {
            var result = string.Empty;
            switch (baseTypeName)
            {
                // Integer
                case "System.Int64":
                case "System.Int32":
                case "System.Int16":
                case "System.Byte":
                case "System.UInt16":
                case "System.UInt32":
                case "System.UInt64":
                case "System.SByte":
                    result = "Integer.png";
                    break;

                // AnyUri
                case "System.Uri":
                    result = "AnyURI.png";
                    break;

                // String
                case "System.String":
                    result = "String.png";
                    break;

                // Decimal
                case "System.Decimal":
                case "System.Double":
                case "System.Single":
                    result = "Decimal.png";
                    break;

                // Boolean
                case "System.Boolean":
                    result = "Boolean.png";
                    break;

                // DateTime
                case "System.DateTime":
                    result = "DateTime.png";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Gets the type name string from a simple <see cref="XElement"/> given.
        /// </summary>
        private static string GetTypeNameFromXElementSimpleType(XElement element)
        {
            // Requires an inline xsd:simpleType child holding exactly one xsd:restriction with a
            // base attribute, and returns that base's raw text.
            return element.Element(XNameHelper.GetXName(Namespaces.Xsd, "simpleType"))
                .Elements(XNameHelper.GetXName(Namespaces.Xsd, "restriction"))
                .Where(childElement => childElement.Attribute("base") != null)
                .Select(childElement => childElement.Attribute("base").Value)
                .Single();
        }

        private static string GetDTRBasedIcon(string typeName)
        {
            var result = string.Empty;
            // Strips the namespace prefix at the first ':', e.g. "tx:domainItemType" becomes
            // "domainItemType", which maps to "Barcode.png"; names without a colon are looked up
            // as given.
            var index = typeName.IndexOf(':');
            if (index != -1)
            {
                typeName = typeName.Substring(index + 1, typeName.Length - (index + 1));
            }

            if (_dtrIcons.ContainsKey(typeName))
            {
                result = _dtrIcons[typeName];
            }
            return result;
        }

        /// <summary>
        /// Adds only namespace references that have not already been referenced to the list of all namespace references in the taxonomy.
        /// </summary>
        private static void AddNamespaceReferencesToTaxonomy(ref Taxonomy taxonomy, List<NamespaceReference> listOfNamespaces)
        {
            // Duplicate detection relies on NamespaceReference's own equality through Contains, so
            // the order of first appearance is kept.
            foreach (var ns in listOfNamespaces)
            {
                if (!taxonomy.ReferencedNamespaces.Contains(ns))
                {
                    taxonomy.ReferencedNamespaces.Add(ns);
                }
            }
        }

        /// <summary>
        /// Gets the list of namespace references from a given xsd:schema element.
        /// </summary>
        /// <param name="schemaNode">The xsd:schema element</param>
        private static List<NamespaceReference> GetNamespaceReferencessFromSchemaElement(XElement schemaNode)
        {
            List<NamespaceReference> listOfNamespaces = new List<NamespaceReference>();
            foreach (var attribute in schemaNode.Attributes())
            {
                // Only prefixed declarations pass: an xmlns:p attribute lives in the xmlns
                // namespace, while a default xmlns declaration has an empty namespace name. For
                // example, xmlns:tx="urn:a" yields Alias "tx" and Uri "urn:a".
                if (attribute.IsNamespaceDeclaration & !string.IsNullOrEmpty(attribute.Name.NamespaceName))
                {
                    listOfNamespaces.Add(new NamespaceReference { Alias = attribute.Name.LocalName, Uri = attribute.Value });
                }
            }
            return listOfNamespaces;
        }
    }
}
