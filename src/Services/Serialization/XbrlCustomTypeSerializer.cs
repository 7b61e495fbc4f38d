/*
 * Converts XBRL custom types to and from XML elements. Writing chooses between two shapes: typed
 * domain definitions become TypedDomainTypeDeclaration with their sequence members, and every
 * other type becomes TypeDeclaration with base, enum flag, optional image settings and a
 * Restrictions list. Reading handles only the TypeDeclaration shape and requires a Restrictions
 * child. While reading, each restriction's \i and \c escapes are expanded in its value. Sample
 * values are then generated from the expanded value by the injected example generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Common.Extensions;
using Common.Helpers;
using EnsureThat;
using Services.Serialization.Contracts;
using TaxonomyData;
using TaxonomyData.Enums;

namespace Services.Serialization
{
    /// <summary>
    /// Provides methods to serialize or deserialize XBRL custom type info to or from xml.
    /// </summary>
    internal sealed class XbrlCustomTypeSerializer : IXbrlCustomTypeSerializer
    {
        private readonly IRestrictionValueExampleGenerator _restrictionValueExampleGenerator;

        public XbrlCustomTypeSerializer(IRestrictionValueExampleGenerator restrictionValueExampleGenerator)
        {
            Ensure.That(restrictionValueExampleGenerator, nameof(restrictionValueExampleGenerator)).IsNotNull();
            _restrictionValueExampleGenerator = restrictionValueExampleGenerator;
        }

        /// <inheritdoc/>
        public XElement ToXElement(XbrlCustomType xbrlCustomType)
        {
            // The type test is evaluated first, so a typed domain definition never writes base,
            // isEnum, image or restriction data.
            return xbrlCustomType is XbrlTypedDomainTypeDefinition xbrlTypedDomainTypeDefinition
                ? new XElement(
                    "TypedDomainTypeDeclaration",
                    new XAttribute("name", xbrlCustomType.TypeName),
                    ToTypedDomainDefinitionItemsElement(xbrlTypedDomainTypeDefinition.SequenceMembers))
                : new XElement(
                    "TypeDeclaration",
                    new XAttribute("name", xbrlCustomType.TypeName),
                    new XAttribute("base", xbrlCustomType.BaseType),
                    new XAttribute(
                        "isEnum",
                        xbrlCustomType.IsEnumeration.ToString()),
                    string.IsNullOrEmpty(xbrlCustomType.ImagePath) ? null :
                    new XAttribute("ImagePath", xbrlCustomType.ImagePath),
                    xbrlCustomType.UseImageForAbstract ? new XAttribute(
                        "UseImageForAbstract",
                        xbrlCustomType.UseImageForAbstract.ToString()) : null,
                    ToRestrictionsElement(xbrlCustomType.Restrictions));
        }

        /// <inheritdoc/>
        public XbrlCustomType FromXElement(XElement typeDeclarationElement)
        {
            Ensure.That(typeDeclarationElement, nameof(typeDeclarationElement)).IsNotNull();

            var type = new XbrlCustomType
                       {
                           TypeName = typeDeclarationElement.ParseStringType("name"),
                           BaseType = typeDeclarationElement.ParseStringType("base"),
                           IsEnumeration = typeDeclarationElement.ParseBoolType("isEnum"),
                           ImagePath =
                               typeDeclarationElement.ParseStringTypeOrDefault("ImagePath"),
                           UseImageForAbstract =
                               typeDeclarationElement.ParseBoolTypeOrDefault(
                                   "UseImageForAbstract"),
                       };

            // Restrictions are added after the object is built; a missing Restrictions element
            // throws InvalidOperationException rather than yielding a type with no restrictions.
            ReadRestrictions(typeDeclarationElement, type);

            return type;
        }

        private static XElement ToTypedDomainDefinitionItemsElement(
            IEnumerable<XbrlTypedDomainItemDefinition> typedDomainItemDefinitions)
        {
            var typedDomainDefinitionItemsElement = new XElement("TypedDomainDefinitionItems");
            foreach (var typedDomainItemDefinition in typedDomainItemDefinitions)
            {
                typedDomainDefinitionItemsElement.Add(
                    new XElement(
                        "TypedDomainDefinitionItem",
                        new XAttribute(
                            "itemName",
                            typedDomainItemDefinition.ItemName),
                        new XAttribute(
                            "type",
                            typedDomainItemDefinition.Type),
                        new XAttribute(
                            "minOccurs",
                            typedDomainItemDefinition.MinOccurs.ToString()),
                        new XAttribute(
                            "maxOccurs",
                            typedDomainItemDefinition.MaxOccurs.ToString())));
            }

            return typedDomainDefinitionItemsElement;
        }

        /// <summary>
        /// Writes Value as stored. For a restriction that was read by this class, that is the
        /// expanded form, not the original attribute text.
        /// </summary>
        private static XElement ToRestrictionsElement(IEnumerable<XsdTypeRestriction> typeRestrictions)
        {
            var restrictionsElement = new XElement("Restrictions");

            foreach (var restriction in typeRestrictions)
            {
                restrictionsElement.Add(
                    new XElement(
                        "Restriction",
                        new XAttribute("type", restriction.Type.ToString()),
                        new XAttribute("value", restriction.Value),
                        string.IsNullOrEmpty(restriction.Label) ? null :
                        new XAttribute("label", restriction.Label)));
            }

            return restrictionsElement;
        }

        private void ReadRestrictions(XContainer xbrlCustomTypeElement, XbrlCustomType customType)
        {
            var restrictionsElement = xbrlCustomTypeElement.Element("Restrictions");
            if (restrictionsElement == null)
            {
                throw new InvalidOperationException("Cannot find Restrictions element");
            }

            customType.Restrictions.AddRange(
                restrictionsElement.Elements("Restriction").Select(ParseRestrictionElement));
        }

        /// <summary>
        /// Value holds the expanded text, while Label and DisplayValue keep the text as it appeared
        /// in the attribute.
        /// </summary>
        private XsdTypeRestriction ParseRestrictionElement(XElement restrictionElement)
        {
            var regex = restrictionElement.ParseStringType("value");
            var restriction = new XsdTypeRestriction
            {
                Type = restrictionElement.ParseStringType("type").ToEnum<XsdTypeRestrictionType>(),
                Value = ReplaceXmlCharacterClasses(regex),
                Label = restrictionElement.Attribute("label")?.Value ?? regex,
                DisplayValue = regex
            };

            // Examples are generated only after Value is set, so the generator sees the expanded
            // pattern.
            restriction.Examples.AddRange(
                _restrictionValueExampleGenerator.GetExamples(restriction));

            return restriction;
        }

        /// <summary>
        /// Replaces every \i and then every \c in the text with a literal list of character ranges;
        /// other escapes are left as they are.
        /// </summary>
        private static string ReplaceXmlCharacterClasses(string value) =>
            value
                .Replace(@"\i", ":A-Z_a-zÀ-ÖØ-öø-˿Ͱ-ͽͿ-\u1FFF\u200C-\u200D⁰-\u218FⰀ-\u2FEF、-\uD7FF豈-﷏ﷰ-�")
                .Replace(@"\c", "-.0-9:A-Z_a-z·À-ÖØ-öø-ͽͿ-\u1FFF\u200C-\u200D‿⁀⁰-\u218FⰀ-\u2FEF、-\uD7FF豈-﷏ﷰ-�");
    }
}
