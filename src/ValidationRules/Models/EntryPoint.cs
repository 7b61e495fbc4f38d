/*
 * XML-serializable models describe a validation rule set. Validation groups entry points,
 * parameters and rules, and ValidationRulesCollection is the document root holding the rules. Each
 * type has a parameterless constructor for XmlSerializer and a typed constructor that checks its
 * arguments with EnsureThat and copies each sequence into a new List. EntryPoint, Parameter and
 * ValidationRule compare equal by one identifier string alone, and they hash that string, so it
 * must be set before an instance goes into a hash set or dictionary. Lists of rule ids are kept as
 * single raw strings, and nothing here splits them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using EnsureThat;

namespace ValidationRules.Models
{
    /// <summary>
    /// Two entry points with the same Id are equal even when their preconditions or disabled rules
    /// differ.
    /// </summary>
    public sealed class EntryPoint : IEquatable<EntryPoint>
    {
        public EntryPoint()
        {
        }

        /// <summary>
        /// The id must be non-blank and preconditions non-null. An empty precondition sequence is
        /// accepted and gives an empty list.
        /// </summary>
        public EntryPoint(string id, IEnumerable<Precondition> preconditions)
        {
            Ensure.That(id, nameof(id)).IsNotNullOrWhiteSpace();
            Ensure.That(preconditions, nameof(preconditions)).IsNotNull();

            Id = id;
            // ToList copies the sequence, so later changes to the caller's collection do not reach
            // this list.
            Preconditions = preconditions.ToList();
        }

        #region Properties

        [XmlAttribute]
        public string? Id { get; set; }

        [XmlElement("Precondition")]
        public List<Precondition>? Preconditions { get; set; }

        /// <summary>
        /// DefaultValue("") makes XmlSerializer skip the element when the value is empty. Reading a
        /// document without the element leaves the property null, not empty.
        /// </summary>
        [XmlElement("DisabledRules")]
        [DefaultValue("")]
        public string? DisabledRuleListString { get; set; }

        #endregion    

        #region Overrides

        /// <summary>
        /// The reference check is a shortcut only. Otherwise the result is ordinal string equality
        /// of Id.
        /// </summary>
        public bool Equals(EntryPoint? other)
        {
            return other != null && (ReferenceEquals(this, other) || string.Equals(Id, other.Id));
        }

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;

            return Equals(obj as EntryPoint);
        }

        /// <summary>
        /// Throws NullReferenceException when Id is null, for example after deserializing an
        /// element with no Id attribute.
        /// </summary>
        public override int GetHashCode()
        {
            return Id!.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// Holds the filters of one set, serialized directly as child elements with no wrapper list
    /// element.
    /// </summary>
    public sealed class FilterSet
    {
        public FilterSet()
        {
        }

        /// <summary>
        /// Lets callers write new FilterSet(a, b) and forwards to the sequence constructor, which
        /// does the null check.
        /// </summary>
        public FilterSet(params Filters.BaseFilters.FilterBase[] filters)
            : this(filters.AsEnumerable())
        {
        }

        public FilterSet(IEnumerable<Filters.BaseFilters.FilterBase> filters)
        {
            Ensure.That(filters, nameof(filters)).IsNotNull();

            Filters = filters.ToList();
        }

        #region Properties

        /// <summary>
        /// Each XmlElement maps an element name to a concrete filter type, both ways. For example,
        /// an ExplicitFilter is written as an ExplicitDimension element. A FilterBase subtype
        /// missing from this list cannot be serialized here.
        /// </summary>
        [XmlElement("ConceptName", typeof(Filters.ConceptNameFilter))]
        [XmlElement("ExcludeDimension", typeof(Filters.ExcludeFilter))]
        [XmlElement("ExplicitDimension", typeof(Filters.ExplicitFilter))]
        [XmlElement("ExplicitDimensionWithVariable", typeof(Filters.ExplicitWithVariableFilter))]
        [XmlElement("TypedDimension", typeof(Filters.TypedFilter))]
        [XmlElement("TypedDimensionWithExpression", typeof(Filters.TypedWithExpressionFilter))]
        [XmlElement("MatchDimension", typeof(Filters.MatchFilter))]
        [XmlElement("MatchPeriod", typeof(Filters.MatchPeriodFilter))]
        [XmlElement("MatchScenario", typeof(Filters.MatchScenarioFilter))]
        [XmlElement("General", typeof(Filters.GeneralFilter))]
        [XmlElement("AndFilter", typeof(Filters.AndFilter))]
        [XmlElement("OrFilter", typeof(Filters.OrFilter))]
        [XmlElement("AspectCover", typeof(Filters.AspectFilter))]
        [XmlElement("ConceptDataType", typeof(Filters.ConceptDataTypeFilter))]
        [XmlElement("DimensionAspectCover", typeof(Filters.DimensionAspectFilter))]
        [XmlElement("FilingIndicators", typeof(Filters.FilingIndicatorsFilter))]
        [XmlElement("PivotVariableFilter", typeof(Filters.PivotVariableFilter))]
        [XmlElement("PeriodFilter", typeof(Filters.PeriodFilter))]
        [XmlElement("AllAspectFilter", typeof(Filters.AllAspectFilter))]
        [XmlElement("AllDimensionsAspectCover", typeof(Filters.AllDimensionsAspectFilter))]
        [XmlElement("AnyFilingIndicatorFilter", typeof(Filters.AnyFilingIndicatorFilter))]
        [XmlElement("InstantDurationFilter", typeof(Filters.InstantDurationFilter))]
        [XmlElement("RcCode", typeof(Filters.RcCodeFilter))]
        [XmlElement("SingleMeasure", typeof(Filters.SingleMeasureFilter))]
        [XmlElement("SingleMeasureWithExpression", typeof(Filters.SingleMeasureWithExpressionFilter))]
        [XmlElement("GeneralMeasures", typeof(Filters.GeneralMeasuresFilter))]
        [XmlElement("HypercubeFilter", typeof(Filters.HypercubeFilter))]
        [XmlElement("ConceptSubstitutionGroup", typeof(Filters.ConceptSubstitutionGroupFilter))]
        public List<Filters.BaseFilters.FilterBase>? Filters { get; set; }

        #endregion
    }

    /// <summary>
    /// Parameters are equal by Name alone, so two parameters with the same name and different
    /// expressions compare equal.
    /// </summary>
    public sealed class Parameter : IEquatable<Parameter>
    {
        public Parameter()
        {
        }

        public Parameter(string? name, string? expression)
        {
            Ensure.That(name, nameof(name)).IsNotNullOrWhiteSpace();
            Ensure.That(expression, nameof(expression)).IsNotNullOrWhiteSpace();

            Name = name;
            Expression = expression;
        }

        #region Properties

        [XmlAttribute]
        public string? Name { get; set; }

        [XmlAttribute]
        public string? Expression { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// Uses ordinal string equality on Name after the reference shortcut.
        /// </summary>
        public bool Equals(Parameter? other)
        {
            return other != null && (ReferenceEquals(this, other) || string.Equals(Name, other.Name));
        }

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;

            return Equals(obj as Parameter);
        }

        public override int GetHashCode()
        {
            return Name!.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// One precondition pairs an expression attribute with the ids of the rules it governs. The
    /// constructor requires both to be non-blank.
    /// </summary>
    public sealed class Precondition
    {
        public Precondition()
        {
        }

        public Precondition(string? expression, string? ruleIdsListString)
        {
            Ensure.That(expression, nameof(expression)).IsNotNullOrWhiteSpace();
            Ensure.That(ruleIdsListString, nameof(ruleIdsListString)).IsNotNullOrWhiteSpace();

            Expression = expression;
            RuleIdsListString = ruleIdsListString;
        }

        #region Properties

        [XmlAttribute]
        public string? Expression { get; set; }

        /// <summary>
        /// Written as a child element named Rules whose text is the whole id list.
        /// </summary>
        [XmlElement("Rules")]
        public string? RuleIdsListString { get; set; }
        
        #endregion
    }

    /// <summary>
    /// A text value with an optional language tag, used for rule labels and error messages.
    /// </summary>
    public sealed class RuleAttribute
    {
        public RuleAttribute()
        {
        }

        public RuleAttribute(string value)
            : this(string.Empty, value)
        {
        }

        /// <summary>
        /// Only the value is checked. The language may be null or empty, and the one-argument
        /// constructor passes an empty string.
        /// </summary>
        public RuleAttribute(string language, string? value)
        {
            Ensure.That(value, nameof(value)).IsNotNullOrWhiteSpace();

            Language = language;
            Value = value;
        }

        #region Properties

        /// <summary>
        /// With the empty default, a value created through the one-argument constructor writes no
        /// Lang attribute.
        /// </summary>
        [XmlAttribute("Lang")]
        [DefaultValue("")]
        public string? Language { get; set; }

        [XmlText]
        public string? Value { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Keeps this language and replaces the text. The new value must be non-blank, because it
        /// goes through the checking constructor.
        /// </summary>
        public RuleAttribute Clone(string value)
        {
            return new RuleAttribute(Language, value);
        }

        #endregion
    }

    /// <summary>
    /// Validation has no XML attributes of its own, so XmlSerializer uses default element names for
    /// its lists.
    /// </summary>
    public sealed class Validation
    {
        #region Constructors and Destructors

        public Validation()
        {
        }

        /// <summary>
        /// All three sequences must be non-null. Each is copied into its own list.
        /// </summary>
        public Validation(
            IEnumerable<EntryPoint> entryPoints,
            IEnumerable<Parameter> parameters,
            IEnumerable<ValidationRule> validationRules)
        {
            Ensure.That(entryPoints, nameof(entryPoints)).IsNotNull();
            Ensure.That(parameters, nameof(parameters)).IsNotNull();
            Ensure.That(validationRules, nameof(validationRules)).IsNotNull();

            EntryPoints = entryPoints.ToList();
            Parameters = parameters.ToList();
            ValidationRules = validationRules.ToList();
        }

        #endregion

        #region Properties

        public List<EntryPoint>? EntryPoints { get; set; }

        public List<Parameter>? Parameters { get; set; }

        public List<ValidationRule>? ValidationRules { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// XmlSerializer calls this ShouldSerialize method by naming convention. A null or empty
        /// Parameters list is left out of the output.
        /// </summary>
        public bool ShouldSerializeParameters() => Parameters?.Any() == true;

        #endregion
    }

    /// <summary>
    /// A single rule: id and severity attributes, localized labels and errors, a display expression
    /// and one assertion. Equality is by Id alone.
    /// </summary>
    public sealed class ValidationRule : IEquatable<ValidationRule>
    {
        #region Constructors and Destructors

        public ValidationRule()
        {
        }

        /// <summary>
        /// Every argument is required. displayExpression and assertion are declared nullable but
        /// are still rejected when null, and displayExpression is also rejected when blank.
        /// </summary>
        public ValidationRule(
            string id,
            string severity,
            IEnumerable<RuleAttribute> labels,
            IEnumerable<RuleAttribute> errors,
            string? displayExpression,
            Assertions.AssertionBase? assertion)
        {
            Ensure.That(id, nameof(id)).IsNotNullOrWhiteSpace();
            Ensure.That(severity, nameof(severity)).IsNotNullOrWhiteSpace();
            Ensure.That(labels, nameof(labels)).IsNotNull();
            Ensure.That(errors, nameof(errors)).IsNotNull();
            Ensure.That(displayExpression, nameof(displayExpression)).IsNotNullOrWhiteSpace();
            Ensure.That(assertion, nameof(assertion)).IsNotNull();

            Id = id;
            Severity = severity;
            Labels = labels.ToList();
            Errors = errors.ToList();
            DisplayExpression = displayExpression;
            Assertion = assertion;
        }

        #endregion

        #region Properties

        [XmlAttribute]
        public string? Id { get; set; }

        [XmlAttribute]
        public string? Severity { get; set; }

        /// <summary>
        /// Starts as an empty list, so an instance made by the parameterless constructor has
        /// non-null Labels and Errors until XML or a caller replaces them.
        /// </summary>
        [XmlElement("Label")]
        public List<RuleAttribute>? Labels { get; set; } = new List<RuleAttribute>();

        [XmlElement("Error")]
        public List<RuleAttribute>? Errors { get; set; } = new List<RuleAttribute>();

        [XmlElement]
        public string? DisplayExpression { get; set; }

        /// <summary>
        /// The element name picks the concrete assertion type: a ValueAssertion element becomes
        /// ValueAssertion, and an ExistenceAssertion element becomes ExistenceAssertion.
        /// </summary>
        [XmlElement("ValueAssertion", typeof(Assertions.ValueAssertion))]
        [XmlElement("ExistenceAssertion", typeof(Assertions.ExistenceAssertion))]
        public Assertions.AssertionBase? Assertion { get; set; }

        #endregion

        #region Overrides

        public bool Equals(ValidationRule? other)
        {
            return other != null && (ReferenceEquals(this, other) || string.Equals(Id, other.Id));
        }

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is ValidationRule && Equals(obj as ValidationRule);
        }

        /// <summary>
        /// Like EntryPoint, hashing needs a non-null Id or it throws NullReferenceException.
        /// </summary>
        public override int GetHashCode()
        {
            return Id!.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// Maps the ValidationRules root element, whose ValidationRule children appear directly under
    /// it with no wrapper.
    /// </summary>
    [XmlRoot("ValidationRules")]
    public sealed class ValidationRulesCollection
    {
        #region Constructors and Destructors

        public ValidationRulesCollection()
        {
        }

        #endregion

        #region Properties

        [XmlElement("ValidationRule")]
        public List<ValidationRule>? Rules { get; set; }

        #endregion
    }
}
