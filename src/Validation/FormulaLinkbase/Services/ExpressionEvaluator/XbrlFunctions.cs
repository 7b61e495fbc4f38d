/*
 * Implements XBRL formula functions by resolving each argument value to the facts, periods, units,
 * entities or filing indicators of a Document. Most lookups go through TryGetFact, which takes
 * only the first fact id a value involves and maps it with Document.FindFact. The two
 * explicit-dimension filters instead walk every involved fact. Missing facts usually collapse to
 * an empty string, null, false or an empty set, while Period, Unit, PeriodInstant, VEqual and
 * IdentifierScheme throw InvalidOperationException. The class holds no state besides the footnote
 * role constants, so calls can come in any order.
 */
using Common;
using Common.Extensions;
using Data;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;
using Validation.FormulaLinkbase.Models;
using Validation.FormulaLinkbase.Models.Values;
using SuccincT.Functional;
using SuccincT.Options;
using TaxonomyData;
using TaxonomyData.Enums;
using DecimalExtensions = Common.Extensions.DecimalExtensions;

namespace Validation.FormulaLinkbase.Services.ExpressionEvaluator
{
    internal class XbrlFunctions
    {
        /// <summary>
        /// Default footnote link role, arcrole, footnote role and arc name. FactFootnotes answers
        /// only when the caller's roles are empty or equal to these, and the TryGetFootnote*
        /// accessors report them for any fact that has a footnote id.
        /// </summary>
        private const string ExpectedFootnoteLinkRole = "http://www.xbrl.org/2003/role/link";
        private const string ExpectedFootnoteLinkArcRole = "http://www.xbrl.org/2003/arcrole/fact-footnote";
        private const string ExpectedFootnoteRole = "http://www.xbrl.org/2003/role/footnote";
        private const string ExpectedFootnoteArc = "footnoteArc";

        /// <summary>
        /// Typed and explicit dimensions take the same path through FactDimensionValue, so both
        /// return an empty string when the value has no fact.
        /// </summary>
        public string FactTypedDimensionValue(FactValueBase value, string dimensionName, Document document)
        {
            return FactDimensionValue(value, dimensionName, document);
        }

        public string FactExplicitDimensionValue(FactValueBase value, string dimensionName, Document document)
        {
            return FactDimensionValue(value, dimensionName, document);
        }

        /// <summary>
        /// Unlike TryGetFact, this checks every involved fact and keeps those whose dimension value
        /// equals member under an ordinal string comparison. When none match, the result is an
        /// empty FactValueSet rather than null.
        /// </summary>
        public FactValueBase FactExplicitDimensionValue(FactValueBase value, string dimension, string member, Document document)
        {
            return value
                .GetInvolvedFactIds()
                .Select(document.FindFact)
                .Where(f => document.TryGetDimensionValueForFact(f, dimension) == member)
                .Select(document.GetValueForFact)
                .Into(vs => new FactValueSet(vs));
        }

        public FactValueBase FactExplicitDimensionValues(FactValueBase value, string dimension, Document document, params string[] members)
        {
            // Duplicate members collapse in the set. A fact lacking the dimension still gives a
            // lookup result that Contains can test, so it is simply filtered out.
            var membersSet = Enumerable.ToHashSet(members);

            return value
                .GetInvolvedFactIds()
                .Select(document.FindFact)
                .Where(f => membersSet.Contains(document.TryGetDimensionValueForFact(f, dimension)))
                .Select(document.GetValueForFact)
                .Into(vs => new FactValueSet(vs));
        }

        public bool IsFiled(string expectedIndicator, Document document)
        {
            // Negative indicators (filed = false) are excluded first, so an indicator reported
            // only as not filed gives false; the match is case-sensitive.
            return document.FilingIndicators.Where(x => !x.IsNegative).Any(x => x.XbrlValue == expectedIndicator);
        }

        public bool IsTableReported(string tableCode, Document document)
        {
            return document.IsTableReported(tableCode);
        }

        public bool VEqual(FactValueBase left, FactValueBase right)
        {
            // The tuple of as-casts lets the first pattern whose two slots are both non-null
            // decide. Pairs of differing types, such as numeric against string, fall through to
            // the throw.
            return (left as NumericValue, right as NumericValue,
                left as DateValue, right as DateValue,
                left as StringValue, right as StringValue,
                left as BooleanValue, right as BooleanValue) switch
            {
                (NumericValue nl, NumericValue nr, _, _, _, _, _, _) => DecimalExtensions.IsLessEqualThan(Math.Abs(nl.Value - nr.Value), nl.Threshold + nr.Threshold),
                (_, _, DateValue dateL, DateValue dateR, _, _, _, _) => dateL == dateR,
                (_, _, _, _, StringValue stringL, StringValue stringR, _, _) => stringL.Value == stringR.Value,
                (_, _, _, _, _, _, BooleanValue booleanL, BooleanValue booleanR) => booleanL.Value == booleanR.Value,
                _ => throw new InvalidOperationException($"Comparison is not supported between facts of '{left.GetType().Name}' and '{right.GetType().Name}' types")
            };
        }

        public string GetTaxonomySchemaReference(Document document)
        {
            return document.TaxonomySchemaReference;
        }

        public string GetValueByFactName(string factName, Document document)
        {
            // Uses only the first fact with that name and the first of its actual values; an
            // unknown name gives an empty string.
            return document
                .GetFactsByName(factName)
                .TryFirst()
                .MatchResult(
                f => document.GetValueForFact(f).GetActualValue().First(),
                string.Empty);
        }

        /// <summary>
        /// Returns false when no fact has that name.
        /// </summary>
        public bool FactValueEquals(string factName, string value, Document document)
        {
            return document
                .GetFactsByName(factName)
                .TryFirst()
                .MatchResult(
                    f => document.GetValueForFact(f).GetActualValue().First() == value,
                    false);
        }

        /// <summary>
        /// Also returns false for a missing fact, so for an unknown name this is not the negation
        /// of FactValueEquals.
        /// </summary>
        public bool FactValueNotEquals(string factName, string value, Document document)
        {
            return document
                .GetFactsByName(factName)
                .TryFirst()
                .MatchResult(
                    f => document.GetValueForFact(f).GetActualValue().First() != value,
                    false);
        }

        public IXbrlFact GetAssociatedFact(Document document, FactValueBase value)
        {
            // Gives null when the value involves no fact id.
            return TryGetFact(value, document)
                .OrValue((IXbrlFact) null);
        }

        public FactValueBase GetFactValueByLocalName(string localName, Document document)
        {
            // Takes the first fact with the local name and returns its value, or null when there
            // is none.
            return document
                .GetFactsByLocalName(localName)
                .TryFirst()
                .FastMap(document.GetValueForFact)
                .OrValue((FactValueBase) null);
        }

        public IXbrlFact GetCorrespondingFilingIndicator(Document document, FactValueBase value)
        {
            // A fact that is already a filing indicator is returned as is; otherwise the document
            // looks up the indicator for that fact, and null results when nothing is found.
            return TryGetFact(value, document)
                .FastMap(f => (f as FilingIndicatorFact) ?? document.TryFindFilingIndicatorByFact(f))
                .OrValue((FilingIndicatorFact) null);
        }

        public IXbrlFact GetInstanceFact(Document document, int index)
        {
            var facts = document.GetFacts();
            // The emptiness check only covers the no-facts case; index must still lie between 0
            // and the fact count minus one.
            if (facts.IsNotEmpty())
            {
                return facts[index];
            }

            return null;
        }

        public IXbrlFact GetFilingIndicator(Document document, int index)
        {
            if (document.FilingIndicators.Any())
            {
                // ElementAt throws ArgumentOutOfRangeException for an index past the last filing
                // indicator.
                return document.FilingIndicators.ElementAt(index);
            }

            return null;
        }

        public int NonFallbackValuesCount(params FactValueBase[] values)
        {
            // Counts values that are neither FallbackValue nor constant singular values, as
            // decided by HasFallbackValue.
            return values.Count(v => !this.HasFallbackValue(v));
        }

        public bool HasFallbackValue(FactValueBase value)
        {
            // Constant singular values are treated like fallbacks here, so a literal argument does
            // not count as reported data.
            return value is FallbackValue || value is ISingularValue singularValue && singularValue.IsConstant;
        }

        public string FactIdentifierValue(FactValueBase value, Document document)
        {
            // First throws when the value involves no fact id, and the entity lookup throws when
            // no entity matches the fact's EntityRef.
            var fact = document.FindFact(value.GetInvolvedFactIds().First());
            return document.GetEntities().First(e => e.Id == fact.EntityRef).EntityIdentifier;
        }

        public XbrlPeriod Period(FactValueBase value, Document document)
        {
            // Unlike the string-returning lookups, a value without a fact is an error here.
            return TryGetFact(value, document)
                .MatchResult(
                    f => f.PeriodReference,
                    () => throw new InvalidOperationException("Cannot find a fact for xfi:period parameter."));
        }

        public DateTime PeriodStart(XbrlPeriod period)
        {
            return period.StartDate;
        }

        public DateTime PeriodEnd(XbrlPeriod period)
        {
            // An instant period has no end date of its own, so its start date serves as the end.
            // Duration periods are expected to carry EndDate.
            var endDate = period.Type == PeriodType.Duration ? period.EndDate!.Value : period.StartDate;

            // If no time part of the date is specified, xfi:periodEnd returns midnight at the start of the day following the date.
            return SetTimePartToMidnightIfNotSpecified(endDate);
        }

        public DateTime PeriodInstant(XbrlPeriod period)
        {
            // Only instant periods are accepted, and the date is then moved to midnight in the
            // same way as in PeriodEnd.
            if (period.Type != PeriodType.Instant)
            {
                throw new InvalidOperationException($"Not an instant period passed to the xfi:period-instant function.");
            }
            return SetTimePartToMidnightIfNotSpecified(period.StartDate);
        }

        public bool IsInstantPeriod(XbrlPeriod period)
        {
            return period.Type == PeriodType.Instant;
        }

        public DateValue RefPeriodStartDate(Document document)
        {
            // Gives the earliest start date of any period. Min throws when the
            // report has no periods.
            return new DateValue(document.GetPeriods().Select(x => x.StartDate).Min());
        }

        public DateValue RefPeriodEndDate(Document document)
        {
            // Instants contribute their start date and durations their end date; Max throws when
            // the report has no periods.
            return new DateValue(document.GetPeriods().Select(p => p.Type == PeriodType.Instant ? p.StartDate : p.EndDate!.Value).Max());
        }

        public int Decimals(FactValueBase value, Document document)
        {
            // Single requires the value to involve exactly one fact id.
            var tag = value
                .GetInvolvedFactIds()
                .Single()
                .Into(document.FindTagAnchor);

            // Currently we are returning COREP/FinRep tag decimal precision as the value of xfi:Decimals function.
            return (int)tag.Data.DisplayFormat.SignificantDecimals - tag.Data.DestinationScale!.Value;
        }

        public XbrlUnit Unit(FactValueBase value, Document document)
        {
            // Resolves the unit through the fact's UnitRef and throws when the value has no fact.
            return TryGetFact(value, document)
                .MatchResult(
                    f => document.GetUnit(f.UnitRef),
                    () => throw new InvalidOperationException("Cannot find a fact for xfi.Unit."));
        }

        public XbrlMeasure UnitNumerator(XbrlUnit unit)
        {
            return unit.Numerator;
        }

        public XbrlMeasure UnitDenominator(XbrlUnit unit)
        {
            return unit.Denominator;
        }

        public string MeasureName(XbrlMeasure measure)
        {
            // A null measure (for example, a unit with no denominator) yields null instead of
            // throwing.
            return measure?.Value;
        }

        public IEnumerable<string> FactFootnotes(FactValueBase value, string linkRole, string arcRole, string footnoteRole, string lang, Document document)
        {
            // Null or empty role arguments count as the defaults, so a call that omits roles still
            // gets footnotes.
            var allRolesAreDefault = IsDefaultRole(linkRole, ExpectedFootnoteLinkRole)
                && IsDefaultRole(arcRole, ExpectedFootnoteLinkArcRole)
                && IsDefaultRole(footnoteRole, ExpectedFootnoteRole);

            // The language must equal the document language exactly, case included; otherwise the
            // result is an empty sequence.
            var documentLanguageCorrespondsToExpectedFootnoteLanguage = HasDocumentSameLanguage(document, lang);
            if (!allRolesAreDefault || !documentLanguageCorrespondsToExpectedFootnoteLanguage)
            {
                return Enumerable.Empty<string>();
            }

            // The optional footnote is wrapped into a one-element sequence, and Choose keeps it
            // only when it is present, so at most one footnote is returned.
            return TryGetFootnote(value, document).Yield().Choose();
        }

        /// <summary>
        /// Returns an empty string when the fact has no footnote id.
        /// </summary>
        public string TryGetFootnote(IXbrlFact fact, Document document)
        {
            return fact
                .FootnoteId
                .FastMap(fi => document.TryGetFootnoteContent(fi))
                .OrValue(string.Empty);
        }

        public string TryGetFootnoteRole(IXbrlFact fact)
        {
            // The role, arc and arcrole accessors return the defaults whenever the fact has a
            // footnote id, and an empty string otherwise.
            return fact.FootnoteId.HasValue ? ExpectedFootnoteRole : string.Empty;
        }

        public string TryGetFootnoteArc(IXbrlFact fact)
        {
            return fact.FootnoteId.HasValue ? ExpectedFootnoteArc : string.Empty;
        }

        public string TryGetFootnoteArcArcRole(IXbrlFact fact)
        {
            return fact.FootnoteId.HasValue ? ExpectedFootnoteLinkArcRole : string.Empty;
        }

        /// <summary>
        /// Documentation is never available, so this always returns an empty string.
        /// </summary>
        public string TryGetFootnoteDocumentation(IXbrlFact _, Document __)
        {
            return string.Empty;
        }

        public string TryGetFootnoteLinkRole(IXbrlFact fact)
        {
            return fact.FootnoteId.HasValue ? ExpectedFootnoteLinkRole : string.Empty;
        }

        public string RepEntity(Document document)
        {
            // Reports the id of the first entity; First throws when the document has no entities.
            return document.GetEntities().First().Id;
        }

        public bool HasLanguage(FactValueBase _)
        {
            // The xbrl:language tag is not supported
            return false;
        }

        public bool HasPrecision(FactValueBase _)
        {
            // The xbrl:precision tag is not supported.
            return false;
        }

        public FactValueBase GetLanguage(Document document)
        {
            // Wraps the document language without checking it.
            return new StringValue(document.Language);
        }

        public FactValueSet GetBaseAttributes(Document _)
        {
            // The xbrl:noteId function is not supported.
            // The xbrl:linkroleId function is not supported.
            // The xbrl:arcroleId function is not supported.
            // The xbrl:pseId function is not supported.
            return new FactValueSet(Enumerable.Empty<FactValueBase>());
        }

        public FactValueSet TuplesInInstance(Document document)
        {
            // A fact counts as a tuple member when the first item of its Tuple is not blank, and
            // each match becomes its name tagged with its fact id.
            return document
                .GetFacts()
                .Where(f => !string.IsNullOrWhiteSpace(f.Tuple.Item1))
                .Select(f => new StringValue(f.FactName, f.Id))
                .Into(fs => new FactValueSet(fs));
        }

        public EntityScheme GetEntityScheme(IXbrlFact fact, Document document)
        {
            // Single throws when there is no entity with the fact's EntityRef, or more than one.
            return document.GetEntities().Single(x => x.Id == fact.EntityRef).Scheme;
        }

        public FactValueBase IdentifierScheme(FactValueBase value)
        {
            // Only an ObjectValue holding an EntityScheme is accepted; the scheme URI keeps the
            // original fact id so it can still be traced back.
            if (value is ObjectValue objectValue && objectValue.Value is EntityScheme scheme)
            {
                return new StringValue(scheme.SchemeUri, objectValue.FactId);
            }

            throw new InvalidOperationException($"Unknown '{value.GetType().Name}' type for scheme uri getting");
        }

        public IReadOnlyList<BaseDomainMemberReference> TryGetNonEmptySegmentContext(IXbrlFact fact)
        {
            // An empty segment gives null, so callers can test for a missing segment without
            // counting items.
            if (!fact.SegmentContent.Any())
            {
                return null;
            }

            return fact.SegmentContent;
        }

        public DateTime? TryGetPeriodStartDate(IXbrlFact fact)
        {
            // Each period accessor returns null unless the period has the matching type; instants
            // keep their date in StartDate.
            return fact.PeriodReference.Type == PeriodType.Duration
                ? fact.PeriodReference.StartDate
                : default(DateTime?);
        }

        public DateTime? TryGetPeriodEndDate(IXbrlFact fact)
        {
            return fact.PeriodReference.Type == PeriodType.Duration
                ? fact.PeriodReference.EndDate
                : default(DateTime?);
        }

        public DateTime? TryGetPeriodInstantDate(IXbrlFact fact)
        {
            return fact.PeriodReference.Type == PeriodType.Instant
                ? fact.PeriodReference.StartDate
                : default(DateTime?);
        }

        private static string FactDimensionValue(FactValueBase value, string dimensionName, Document document)
        {
            // Dimension lookups depend on the first involved fact only; no fact gives an empty
            // string.
            return TryGetFact(value, document)
                .FastMap(fact => document.TryGetDimensionValueForFact(fact, dimensionName))
                .OrValue(string.Empty);
        }

        private static DateTime SetTimePartToMidnightIfNotSpecified(DateTime date)
        {
            // A date with no time part becomes the start of the next day by adding 24 hours, while
            // a date at 14:30 is returned unchanged.
            return date.TimeOfDay == TimeSpan.Zero
                ? date.AddHours(24)
                : date;
        }

        private static bool IsDefaultRole(string role, string defaultRole)
        {
            // Null or empty counts as the default; other roles must match ordinally.
            return string.IsNullOrEmpty(role) || string.Equals(role, defaultRole);
        }

        private static bool HasDocumentSameLanguage(Document document, string language)
        {
            return string.Equals(language, document.Language);
        }

        private static SuccincT.Options.Option<string> TryGetFootnote(FactValueBase value, Document document)
        {
            // Gives None when the value has no fact, which FactFootnotes then drops.
            return TryGetFact(value, document)
                .FastMap(f => document.TryGetFootnoteContent(f.FootnoteId));
        }

        private static SuccincT.Options.Option<IXbrlFact> TryGetFact(FactValueBase value, Document document)
        {
            // Only the first involved fact id is used; a value with no ids gives None rather than
            // throwing.
            return value
                .GetInvolvedFactIds()
                .TryFirst()
                .FastMap(document.FindFact);
        }
    }
}
