/*
 * Describes one authority validation condition and turns it into a readable sentence. Leaf
 * conditions format a resource template with the field's description and either the compared value
 * or the readable name. OR, AND and NOT nodes recurse into Children and join the child sentences
 * with a resource separator. Derived rule classes fill these properties in their constructors, and
 * validators read values such as Category, PassMessage, ValueOverride and XbrlFieldValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Helpers;
using Data;

namespace Validation.Authority.Rules
{
  internal class AuthorityValidationRule : IAuthorityValidationRule
  {
    /// <summary>
    /// Sub-conditions for OR, AND, NOT and IfExists nodes. IfExists reads only the first child, and
    /// First throws if the collection is empty.
    /// </summary>
    public ICollection<IAuthorityValidationRule> Children { get; } = new List<IAuthorityValidationRule>();

    public string Category { get; set; }

    public string FailMessage { get; set; } = string.Empty;

    public string PassMessage { get; set; } = string.Empty;

    public ValidationXbrlItemTypeAndField XbrlItemTypeAndField { get; set; }

    /// <summary>
    /// Compared value for the comparison conditions. UsedEntityCountValidator parses it as an
    /// integer limit.
    /// </summary>
    public string XbrlFieldValue { get; set; }

    public string XbrlReadableName { get; set; }

    public ValidationConditionType ConditionType { get; set; }

    public string XbrlFieldDataType { get; set; }

    public string ConditionOverride { get; set; }

    /// <summary>
    /// Rule-specific data set; the taxonomy rules fill it with a list of their authority's taxonomy
    /// validation items.
    /// </summary>
    public IEnumerable<object> DataSetOverride { get; set; }

    /// <summary>
    /// TaxonomyEntryCountValidator casts this to int, so for that rule it must hold a boxed int.
    /// </summary>
    public object ValueOverride { get; set; }

    /// <summary>
    /// Condition types without a case below, such as the taxonomy and tuple types, give an empty
    /// string unless ConditionOverride is set.
    /// </summary>
    public string GetConditionDescription()
    {
      string test = string.Empty;

      // A non-empty override wins regardless of ConditionType and Children.
      if (string.IsNullOrEmpty(ConditionOverride))
      {
        switch (ConditionType)
        {
          case ValidationConditionType.MustExist:
            test = string.Format(
              Properties.Resources.AuthorityValidationRuleGetConditionDescriptionMustExist, XbrlItemTypeAndField.GetDescription(), XbrlReadableName);
            break;
          case ValidationConditionType.IfExists:
            // The third argument is the first child's own description, produced recursively.
            test = string.Format(
              Properties.Resources.AuthorityValidationRuleGetConditionDescriptionIfExists, XbrlItemTypeAndField.GetDescription(), XbrlFieldValue, Children.First().GetConditionDescription());
            break;
          case ValidationConditionType.GreaterThan:
            test = string.Format(Properties.Resources.AuthorityValidationRuleGetConditionDescriptionGreaterThan, XbrlItemTypeAndField.GetDescription(), XbrlFieldValue);
            break;
          case ValidationConditionType.LessThan:
            test = string.Format(Properties.Resources.AuthorityValidationRuleGetConditionDescriptionLessThan, XbrlItemTypeAndField.GetDescription(), XbrlFieldValue);
            break;
          case ValidationConditionType.GreaterThanEqualTo:
            test = string.Format(Properties.Resources.AuthorityValidationRuleGetConditionDescriptionGreaterThanEqualTo, XbrlItemTypeAndField.GetDescription(), XbrlFieldValue);
            break;
          case ValidationConditionType.LessThanEqualTo:
            test = string.Format(Properties.Resources.AuthorityValidationRuleGetConditionDescriptionLessThanEqualTo, XbrlItemTypeAndField.GetDescription(), XbrlFieldValue);
            break;
          case ValidationConditionType.EqualTo:
            test = string.Format(Properties.Resources.AuthorityValidationRuleGetConditionDescriptionEqualTo, XbrlItemTypeAndField.GetDescription(), XbrlFieldValue);
            break;
          case ValidationConditionType.OR:
            // Each non-empty child sentence is joined in order. The first loses its final
            // character, and every later one has its first character lowercased and is appended
            // whole. The Or separator follows every child except the last. Children "A is set."
            // and "B is set." give "A is set" + separator + "b is set.", so only the last sentence
            // keeps its trailing character.
            var orConditions = Children.Select(child => child.GetConditionDescription()).ToList();
            StringBuilder orMessage = new StringBuilder();
            foreach (string condition in orConditions)
            {
              // Empty child sentences are skipped, so a child with an unhandled condition type
              // contributes nothing.
              if (condition.Length > 0)
              {
                if (orConditions.IndexOf(condition) == 0)
                {
                  orMessage.Append(condition.Substring(0, condition.Length - 1));
                }
                else
                {
                  orMessage.Append(condition[0].ToString().ToLower());
                  orMessage.Append(condition.Substring(1, condition.Length - 1));
                }
                if (orConditions.IndexOf(condition) != orConditions.Count - 1)
                {
                  orMessage.Append(Properties.Resources.AuthorityValidationRuleGetConditionDescriptionOr);
                }
              }
            }

            test = orMessage.ToString();
            break;
          case ValidationConditionType.AND:
            // Built exactly like OR, but with the And separator between children.
            var andConditions = Children.Select(child => child.GetConditionDescription()).ToList();
            StringBuilder andMessage = new StringBuilder();
            andConditions.ForEach(condition =>
            {
              if (condition.Length > 0)
              {
                if (andConditions.IndexOf(condition) == 0)
                {
                  andMessage.Append(condition.Substring(0, condition.Length - 1));
                }
                else
                {
                  andMessage.Append(condition[0].ToString().ToLower());
                  andMessage.Append(condition.Substring(1, condition.Length - 1));
                }

                if (andConditions.IndexOf(condition) != andConditions.Count - 1)
                {
                  andMessage.Append(Properties.Resources.AuthorityValidationRuleGetConditionDescriptionAnd);
                }
              }
            });

            test = andMessage.ToString();
            break;
          case ValidationConditionType.NOT:
            // Joined like AND, but with the AndNot separator placed between every pair of
            // children.
            var andNotConditions = Children.Select(child => child.GetConditionDescription()).ToList();
            StringBuilder andNotMessage = new StringBuilder();
            andNotConditions.ForEach(condition =>
            {
              if (condition.Length > 0)
              {
                if (andNotConditions.IndexOf(condition) == 0)
                {
                  andNotMessage.Append(condition.Substring(0, condition.Length - 1));
                }
                else
                {
                  andNotMessage.Append(condition[0].ToString().ToLower());
                  andNotMessage.Append(condition.Substring(1, condition.Length - 1));
                }

                if (andNotConditions.IndexOf(condition) != andNotConditions.Count - 1)
                {
                  andNotMessage.Append(Properties.Resources.AuthorityValidationRuleGetConditionDescriptionAndNot);
                }
              }
            });

            test = andNotMessage.ToString();
            break;
          case ValidationConditionType.DuplicateValue:
            test = string.Format(Properties.Resources.AuthorityValidationRuleGetConditionDescriptionDuplicateValue, XbrlItemTypeAndField.GetDescription(), XbrlReadableName);
            break;
        }
      }
      else
      {
        test = ConditionOverride;
      }

      return test;
    }
  }
}
