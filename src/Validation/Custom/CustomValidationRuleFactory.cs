/*
 * Creates, copies and serialises rule view models. New instances come from an injected delegate
 * keyed by Guid, and every other method builds on Create. Clone copies a rule's fields onto a new
 * instance, while ToXml and FromXml map a rule to and from a CustomValidationRuleData element. In
 * both XML directions only the anchor ids that occur as substrings of the invariant expression are
 * kept.
 */
namespace Validation.Custom
{
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using Common;
    using Common.Extensions;
    using Common.Helpers;
    using Data;
    using Data.Interfaces;
    using EnsureThat;
    using SuccincT.Functional;

    internal sealed class CustomValidationRuleFactory : ICustomValidationRuleFactory
    {
        private readonly Func<Guid, ICustomValidationRuleViewModel> _customValidationRuleFactory;

        public CustomValidationRuleFactory(Func<Guid, ICustomValidationRuleViewModel> customValidationRuleFactory)
        {
            Ensure.That(customValidationRuleFactory, nameof(customValidationRuleFactory)).IsNotNull();
            _customValidationRuleFactory = customValidationRuleFactory;
        }

        public ICustomValidationRuleViewModel Create()
        {
            // The parameterless overload always uses a fresh Guid, so each such rule gets a new
            // identity.
            return Create(Guid.NewGuid());
        }

        public ICustomValidationRuleViewModel Create(Guid id)
        {
            return _customValidationRuleFactory(id);
        }

        public ICustomValidationRuleViewModel Clone(ICustomValidationRuleViewModel rule)
        {
            // Keeping the same Id means the clone compares equal to the original, because equality
            // uses Id, InvariantExpression, Name and Type, and all four are copied.
            return Clone(rule, rule.Id);
        }

        public ICustomValidationRuleViewModel Clone(ICustomValidationRuleViewModel rule, Guid newId)
        {
            Ensure.That(rule, nameof(rule)).IsNotNull();
            ICustomValidationRuleViewModel clone = Create(newId);

            clone.TimeStamp = rule.TimeStamp;
            clone.Name = rule.Name;
            clone.Type = rule.Type;
            clone.RuleExpression = rule.RuleExpression;
            clone.InvariantExpression = rule.InvariantExpression;
            clone.IsActive = rule.IsActive;
            clone.UpdateFromTemplate = rule.UpdateFromTemplate;
            // The ids are appended to the clone's own list, so later changes to the source's list
            // do not reach the clone.
            clone.AnchorIds.AddRange(rule.AnchorIds);
            clone.Order = rule.Order;

            return clone;
        }

        public XElement ToXml(ICustomValidationRuleViewModel rule)
        {
            Ensure.That(rule, nameof(rule)).IsNotNull();
            // UpdateFromTemplate and Order are not written, so FromXml leaves them at whatever the
            // newly created rule holds.
            var ruleElement = new XElement("CustomValidationRuleData");

            ruleElement.Add(new XAttribute("UniqueId", rule.Id));
            // XAttribute rejects a null value, so Name, RuleExpression and InvariantExpression
            // must be non-null at this point.
            ruleElement.Add(new XAttribute("Name", rule.Name));
            ruleElement.Add(new XAttribute("Type", rule.Type));
            ruleElement.Add(new XAttribute("RuleExpression", rule.RuleExpression));
            ruleElement.Add(new XAttribute("InvariantExpression", rule.InvariantExpression));
            ruleElement.Add(new XAttribute("IsActive", rule.IsActive));

            var anchorIdsElement = new XElement("AnchorIds");

            // Ids are kept by substring test: with ids "A1" and "A10" and the expression "A10=0",
            // both are written because "A1" occurs inside "A10".
            foreach (var id in rule.AnchorIds.Where(id => rule.InvariantExpression.Contains(id)))
            {
                anchorIdsElement.Add(new XElement("Id", id));
            }

            ruleElement.Add(anchorIdsElement);

            if (rule.TimeStamp.HasValue)
            {
                // TimeStamp is written only when set, so a rule without one produces no TimeStamp
                // attribute.
                ruleElement.Add(new XAttribute("TimeStamp", rule.TimeStamp.Value));
            }

            return ruleElement;
        }

        public ICustomValidationRuleViewModel FromXml(string xml)
        {
            // Blank input returns null instead of throwing; malformed XML still throws from
            // XElement.Parse.
            if (string.IsNullOrWhiteSpace(xml))
            {
                return null;
            }

            var ruleElement = XElement.Parse(xml);

            var rule = Create(ruleElement.ParseGuidType("UniqueId"));
            rule.Name = ruleElement.ParseStringType("Name");

            // Type is optional in the XML; when it is missing, the rule keeps the type it was
            // created with.
            if (ruleElement.Attribute("Type") != null)
            {
                rule.Type = ruleElement.ParseStringType("Type").ToEnumUnsafely<CustomValidationRuleType>();
            }

            rule.RuleExpression = ruleElement.ParseStringType("RuleExpression");
            rule.InvariantExpression = ruleElement.ParseStringType("InvariantExpression");
            rule.IsActive = ruleElement.ParseBoolType("IsActive");
            // InvariantExpression must be assigned before this line, because the anchor filter
            // reads it.
            rule.AnchorIds.AddRange(ParseAnchorIds(ruleElement, rule.InvariantExpression));
            rule.TimeStamp = ruleElement.TryParseDateTime("TimeStamp");

            return rule;
        }

        private static System.Collections.Generic.IEnumerable<string> ParseAnchorIds(XContainer ruleElement, string invariantExpression)
        {
            // Into passes the sequence read from the element to GetUsedAnchorIds, which keeps only
            // the ids still used by the expression.
            return ReadAnchorIds(ruleElement).Into(ais => GetUsedAnchorIds(ais, invariantExpression));
        }

        private static System.Collections.Generic.IEnumerable<string> ReadAnchorIds(XContainer ruleElement)
        {
            // A missing AnchorIds element yields an empty sequence through the null-conditional
            // chain, and repeated ids are reduced to one.
            return ruleElement.Element("AnchorIds")
                              ?.Elements("Id")
                              .Select(ide => ide.Value)
                              .Distinct()
                           ?? Enumerable.Empty<string>();
        }

        private static System.Collections.Generic.IEnumerable<string> GetUsedAnchorIds(
            System.Collections.Generic.IEnumerable<string> anchorIds,
            string invariantExpression)
        {
            return anchorIds.Where(invariantExpression.Contains);
        }
    }
}
