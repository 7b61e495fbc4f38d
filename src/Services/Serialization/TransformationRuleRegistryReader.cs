/*
 * Loads a transformation rule registry from an XML file and builds an
 * XbrlTransformationRuleRegistry from it. The root TransformationRegistry element supplies the
 * version and namespace, one ValueToZeroTransformationRule child and any number of
 * XbrlTransformationRule children. The version steers how Date rules are read: versions below 4
 * use a culture and format string, and later versions use a required pattern plus optional
 * culture, format start and language. Numeric rules are read the same way in every version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Common.Extensions;
using Common.Helpers;
using Data;
using Data.Enums;
using Services.Serialization.Contracts;

namespace Services.Serialization
{
    /// <summary>
    /// Provides methods to read transformation registry information located in xml.
    /// </summary>
    /// <remarks>Immutable.</remarks>
    internal sealed class TransformationRuleRegistryReader : ITransformationRuleRegistryReader
    {
        /// <inheritdoc/>
        public XbrlTransformationRuleRegistry LoadTransformationRuleRegistry(string registryFilePath) =>
            ReadTransformationRuleRegistry(
                XmlFileHelper.LoadForPathNotMatchingUriFormat(registryFilePath).Element("TransformationRegistry"));

        private static XbrlTransformationRuleRegistry ReadTransformationRuleRegistry(XElement transformationRegistryElement)
        {
            // The version is parsed first because it is passed down to choose the Date rule
            // format.
            var version = transformationRegistryElement.ParseIntType("version");

            return new XbrlTransformationRuleRegistry(
                version,
                transformationRegistryElement.ParseStringType("namespace"),
                ParseValueToZeroTransformationRule(transformationRegistryElement),
                ParseXbrlTransformationRules(transformationRegistryElement, version));
        }

        private static ValueToZeroTransformationRule ParseValueToZeroTransformationRule(XContainer transformationRegistryElement)
        {
            var valueToZeroTransformationRuleElement =
                transformationRegistryElement.Element("ValueToZeroTransformationRule");

            return new ValueToZeroTransformationRule(
                name: valueToZeroTransformationRuleElement.ParseStringType("name"),
                validValueRegex: CreateRegexFromXmlPattern(valueToZeroTransformationRuleElement.ParseStringType("pattern")),
                valueToUse: valueToZeroTransformationRuleElement.ParseStringTypeOrDefault("value").AsStringOption());
        }

        /// <summary>
        /// Wraps the XML pattern in a non-capturing group and anchors it, so the whole value must
        /// match and alternations stay grouped: "a|b" becomes "^(?:a|b)$". Without the group it
        /// would be "^a|b$", which also matches any text starting with "a".
        /// </summary>
        private static Regex CreateRegexFromXmlPattern(string pattern) => new Regex("^(?:" + pattern + ")$", RegexOptions.Compiled);

        /// <summary>
        /// Select is deferred, so each rule, and any exception a bad rule throws, is produced only
        /// when the sequence is enumerated.
        /// </summary>
        private static IEnumerable<XbrlTransformationRule> ParseXbrlTransformationRules(XContainer transformationRegistryElement, int versionNumber) =>
            transformationRegistryElement.Elements("XbrlTransformationRule").Select(re => ParseXbrlTransformationRule(re, versionNumber));

        private static XbrlTransformationRule ParseXbrlTransformationRule(
            XElement ruleElement,
            int versionNumber)
        {
            var name = ruleElement.ParseStringType("name");
            // Only Date and Numeric rules are supported; any other parsed data type throws
            // below.
            var datatype = EnumHelper.ToEnumUnsafely<DataType>(ruleElement.ParseStringType("datatype"));

            switch (datatype)
            {
                case DataType.Date:
                    // Registries before version 4 carry no pattern for Date rules; later ones
                    // require a pattern and make culture optional.
                    return versionNumber < 4
                        ? ParseDateTransformationRuleInOldFormat(name, datatype, ruleElement)
                        : ParseDateTransformationRuleInNewFormat(name, datatype, ruleElement);
                case DataType.Numeric:
                    return ParseNumericTransformationRule(name, datatype, ruleElement);
                default:
                    // Throws for any data type other than Date or Numeric, so one unsupported
                    // rule fails the whole registry load.
                    throw new ArgumentOutOfRangeException($"Unsupported transformation rule '{datatype}' data type");
            }
        }

        /// <summary>
        /// All four attributes are read with the non-default parser, so a Numeric rule needs
        /// culture, formatString, thousands and decimal.
        /// </summary>
        private static XbrlTransformationRule ParseNumericTransformationRule(
            string name,
            DataType dataType,
            XElement ruleElement) =>
            new XbrlTransformationRule.Builder(name, ruleElement.ParseStringType("culture"))
                .WithDataType(dataType)
                .WithFormatString(ruleElement.ParseStringType("formatString"))
                .WithThousandsSeparator(ruleElement.ParseStringType("thousands"))
                .WithDecimalSeparator(ruleElement.ParseStringType("decimal"))
                .Build();

        private static XbrlTransformationRule ParseDateTransformationRuleInOldFormat(
            string name,
            DataType dataType,
            XElement ruleElement) =>
            new XbrlTransformationRule.Builder(name, ruleElement.ParseStringType("culture"))
                .WithDataType(dataType)
                .WithFormatString(ruleElement.ParseStringType("formatString"))
                .Build();

        private static XbrlTransformationRule ParseDateTransformationRuleInNewFormat(
            string name,
            DataType dataType,
            XElement ruleElement) =>
            new XbrlTransformationRule.Builder(name, ruleElement.ParseStringTypeOrDefault("culture"))
                .WithDataType(dataType)
                .WithValidValueRegex(CreateRegexFromXmlPattern(ruleElement.ParseStringType("pattern")))
                .WithFormatStringStart(ruleElement.ParseStringTypeOrDefault("formatStringStart"))
                .WithLanguageCode(ruleElement.ParseStringTypeOrDefault("lang"))
                .Build();
    }
}
