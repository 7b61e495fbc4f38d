/*
 * Evaluates user-written calculation expressions against the values of document tag anchors and
 * report variables. A data bag is filled first: ExpressionDataFactory adds one typed entry per
 * distinct anchor id, then ExpressionDataService adds the report variables, and the bag exposes
 * every entry as a property through ICustomTypeDescriptor. ExpressionCalculationService then
 * rewrites the anchor ids in the expression text into bracketed names, parses and translates the
 * text with the Telerik expression engine against the bag's type, and compiles and invokes the
 * resulting lambda with the bag as its argument. Parse errors or a failed translation yield null
 * rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using EnsureThat;
using Common.Extensions;
using Data;
using Data.Enums;
using Services.Contracts;
using Services.Contracts.Validation;
using Services.Interfaces;
using Validation.Contracts.CustomValidation;
using Validation.Contracts.ExpressionCalculator;
using Telerik.Expressions;
using Telerik.Expressions.Engine;
using Telerik.Windows.Data;

namespace Validation.ExpressionCalculator
{
    internal sealed class ExpressionCalculationService : IExpressionCalculationService
    {
        private readonly IExpressionDataService _expressionDataService;

        public ExpressionCalculationService(IExpressionDataService expressionDataService)
        {
            Ensure.That(expressionDataService, nameof(expressionDataService)).IsNotNull();

            _expressionDataService = expressionDataService;
        }

        /// <summary>
        /// Builds a new bag on every call, holding the given anchors plus all report variables, and
        /// then evaluates the expression against it.
        /// </summary>
        public object GetExpressionResult(string expression, IEnumerable<string> anchorIds, IRatDocument document)
        {
            return GetExpressionResult(expression, _expressionDataService.GetExpressionData(anchorIds, document));
        }

        /// <summary>
        /// Runs parse, translate and invoke in order, because each stage needs the output of the
        /// one before it; a null from parsing or translation ends the call with null. Exceptions
        /// thrown while compiling or invoking the lambda are not caught here.
        /// </summary>
        public object GetExpressionResult(string expression, IExpressionDataBag data)
        {
            var parsedExpression = ParseExpression(expression, data);
            if (parsedExpression == null)
            {
                return null;
            }

            var translatedExpression = TranslateExression(parsedExpression, data);
            if (translatedExpression == null)
            {
                return null;
            }

            return InvokeExpression(translatedExpression, data);
        }

        /// <summary>
        /// Both HasErrors and a null Expression count as failure, so callers only get a non-null
        /// node when parsing succeeded.
        /// </summary>
        private ExpressionNode ParseExpression(string expression, IExpressionDataBag dataBag)
        {
            var parser = GetExpressionParser(expression, dataBag);

            if (parser.HasErrors || parser.Expression == null)
            {
                return null;
            }

            return parser.Expression;
        }

        /// <summary>
        /// The parser never sees raw anchor ids: each id in the text is first replaced by its
        /// bracketed property name, so an id mapped to "Net Income" becomes "[Net Income]", which
        /// matches a property the bag exposes.
        /// </summary>
        private ExpressionParserModel GetExpressionParser(string expression, IExpressionDataBag data)
        {
            return new ExpressionParserModel()
            {
                ExpressionText = _expressionDataService.ConvertToExpressionWithAnchorNames(expression, data)
            };
        }

        /// <summary>
        /// The value returned by TranslateExpression is not read; the caller treats a null
        /// TranslatedExpression as failure.
        /// </summary>
        private LambdaExpression TranslateExression(ExpressionNode parsedExpression, IExpressionDataBag dataBag)
        {
            var translator = GetExpressionTranslator();
            translator.TranslateExpression(parsedExpression, GetParametersForTranslation(dataBag).ToArray());
            return translator.TranslatedExpression;
        }

        private ExpressionTranslatorModel GetExpressionTranslator()
        {
            return new ExpressionTranslatorModel(new ExpressionEngine());
        }

        /// <summary>
        /// Describes the bag to the translator in up to two ways. When the runtime type implements
        /// ICustomTypeDescriptor, as ExpressionDataBag does, the instance itself becomes a variable
        /// keyed by the type's assembly-qualified name. In every case an unnamed parameter of that
        /// runtime type is also supplied.
        /// </summary>
        private static IEnumerable<VariableDefinition> GetParametersForTranslation(IExpressionDataBag param)
        {
            var itemType = param.GetType();

            if (itemType.IsCompatibleWith(typeof(ICustomTypeDescriptor)))
            {
                yield return new VariableDefinition(itemType.AssemblyQualifiedName, param);
            }

            yield return new ParameterDefinition(string.Empty, itemType);
        }

        /// <summary>
        /// The bag is passed only when the translated lambda declares a parameter; a lambda that
        /// declares none is invoked with an empty argument array. The lambda is compiled anew on
        /// every evaluation.
        /// </summary>
        private object InvokeExpression(LambdaExpression expression, IExpressionDataBag dataBag)
        {
            var parameters = new List<object>();
            if (expression.Parameters.Count > 0)
            {
                parameters.Add(dataBag);
            }

            return expression.Compile().DynamicInvoke(parameters.ToArray());
        }
    }

    /// <summary>
    /// Fills data bags and converts expression text between the anchor-id form and the
    /// bracketed-name form that the parser reads.
    /// </summary>
    internal sealed class ExpressionDataService : IExpressionDataService
    {
        private readonly IReportVariableService _reportVariableService;

        private readonly IExpressionDataFactory _expressionDataFactory;

        public ExpressionDataService(IReportVariableService reportVariableService, IExpressionDataFactory expressionDataFactory)
        {
            Ensure.That(reportVariableService, nameof(reportVariableService)).IsNotNull();
            Ensure.That(expressionDataFactory, nameof(expressionDataFactory)).IsNotNull();

            _reportVariableService = reportVariableService;
            _expressionDataFactory = expressionDataFactory;
        }

        /// <summary>
        /// Anchors are added before report variables, so an anchor keeps any name it takes first,
        /// and a report variable that clashes with it gets a numbered suffix from AddValue.
        /// </summary>
        public IExpressionDataBag GetExpressionData(IEnumerable<string> anchorIds, IRatDocument document)
        {
            Ensure.That(anchorIds, nameof(anchorIds)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();

            var expressionData = _expressionDataFactory.Create(anchorIds, document);

            AddReportVariablesToDataBag(expressionData);

            return expressionData;
        }

        /// <summary>
        /// Holds report variables only, with no anchors.
        /// </summary>
        public IExpressionDataBag GetReportVariablesExpressionData()
        {
            var expressionData = new ExpressionDataBag();

            AddReportVariablesToDataBag(expressionData);

            return expressionData;
        }

        public IExpressionDataBag GetDataObjectsExpressionData(IEnumerable<string> anchorIds, IRatDocument document)
        {
            Ensure.That(anchorIds, nameof(anchorIds)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();

            return _expressionDataFactory.Create(anchorIds, document);
        }

        /// <summary>
        /// Reverses ConvertToExpressionWithAnchorNames. Bracketed names are replaced first, and
        /// then names without spaces are replaced even where they are written bare. Matching is
        /// plain substring replacement, so the longest names go first: with one-word names "Tax"
        /// and "TaxRate", "TaxRate" is turned into its id before "Tax" could match its first three
        /// letters.
        /// </summary>
        public string ConvertToExpressionWithAnchorIds(string expressionWithNames, IExpressionDataBag data)
        {
            Ensure.That(expressionWithNames, nameof(expressionWithNames)).IsNotNull();
            Ensure.That(data, nameof(data)).IsNotNull();

            var result = new System.Text.StringBuilder(expressionWithNames);
            var tagAnchorNamesById = data.GetNamesByAnchorIdMap();
            foreach (var (tagAnchorId, tagAnchorName) in tagAnchorNamesById)
            {
                result.Replace("[" + tagAnchorName + "]", tagAnchorId);
            }

            foreach (var (tagAnchorId, tagAnchorName) in GetTagAnchorIdsWithOneWordNames(tagAnchorNamesById))
            {
                result.Replace(tagAnchorName, tagAnchorId);
            }

            return result.ToString();
        }

        /// <summary>
        /// Each id is swapped for "[name]" by plain substring replacement, in the map's enumeration
        /// order, so a name that contains spaces stays inside one bracket pair.
        /// </summary>
        public string ConvertToExpressionWithAnchorNames(string expressionWithIds, IExpressionDataBag data)
        {
            Ensure.That(expressionWithIds, nameof(expressionWithIds)).IsNotNull();
            Ensure.That(data, nameof(data)).IsNotNull();

            var result = new System.Text.StringBuilder(expressionWithIds);
            foreach (var (tagAnchorId, tagAnchorName) in data.GetNamesByAnchorIdMap())
            {
                result.Replace(tagAnchorId, "[" + tagAnchorName + "]");
            }

            return result.ToString();
        }

        private void AddReportVariablesToDataBag(IExpressionDataBag dataBag)
        {
            // The artificial custom entry is left out. Each variable is keyed by its display name and
            // described with a "Report Variable - " prefix.
            var reportVariables = _reportVariableService.GetReportVariables(includeCustomEntry: false);

            foreach (var item in reportVariables)
            {
                // Passed by position, the display name fills the anchorId slot and the prefixed
                // text becomes the property name, so the id map sends "X" to "Report Variable -
                // X". That name contains spaces, so it is recognised only in bracketed form.
                // SetLocalValue parses the value according to the variable's data type.
                dataBag.AddValue(
                    item.DisplayName,
                    "Report Variable - " + item.DisplayName,
                    item.Value,
                    ReportVariable.GetDataType(item.VariableType));
            }
        }

        /// <summary>
        /// Returns the ids and names of the tag anchors whose names contain no spaces, longest names first.
        /// This is needed so that users will not be forced to use the [Anchor Name] square bracket notation if the name has no spaces in it.
        /// </summary>
        private static IEnumerable<(string, string)> GetTagAnchorIdsWithOneWordNames(IDictionary<string, string> tagAnchorNamesById)
        {
            // Split(' ').Length == 1 holds exactly when the name contains no space character, so
            // "Total" is kept and "Net Income" is dropped.
            return tagAnchorNamesById
                .Where(p => p.Value.Split(' ').Length == 1)
                .OrderByDescending(p => p.Value.Length)
                .Select(p => (p.Key, p.Value));
        }

    }

    /// <summary>
    /// Builds a bag from anchor ids, taking the name, value and data type of each anchor that is
    /// found in the document.
    /// </summary>
    internal sealed class ExpressionDataFactory : IExpressionDataFactory
    {
        private readonly ITagAnchorNamingService _tagAnchorNamingService;
        private readonly IAnchorValuesService _anchorValuesService;
        private readonly IValidationService _validationService;

        public ExpressionDataFactory(
            ITagAnchorNamingService tagAnchorNamingService,
            IAnchorValuesService anchorValuesService,
            IValidationService validationService)
        {
            Ensure.That(tagAnchorNamingService, nameof(tagAnchorNamingService)).IsNotNull();
            Ensure.That(anchorValuesService, nameof(anchorValuesService)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();

            _tagAnchorNamingService = tagAnchorNamingService;
            _anchorValuesService = anchorValuesService;
            _validationService = validationService;
        }

        /// <summary>
        /// Duplicate ids are dropped first because AddValue's id map uses Dictionary.Add, which
        /// throws on a repeated id. An id missing from the document still gets an entry: a numeric
        /// 0.00 under the not-found resource name. Several missing ids share that name, so AddValue
        /// numbers them; the first keeps the plain name and the second gets the name followed by "
        /// 1".
        /// </summary>
        public IExpressionDataBag Create(IEnumerable<string> anchorIds, IRatDocument document)
        {
            Ensure.That(anchorIds, nameof(anchorIds)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();

            var expressionData = new ExpressionDataBag();

            foreach (var anchorId in anchorIds.Distinct())
            {
                if (document.TagAnchors.Contains(anchorId))
                {
                    expressionData.AddValue(
                        anchorId: anchorId,
                        anchorName: GetAnchorFullNameWithoutBrackets(anchorId, document),
                        anchorValue: GetAnchorValue(anchorId, document),
                        type: GetAnchorType(anchorId, document)
                        );
                }
                else
                {
                    expressionData.AddValue(
                        anchorId: anchorId,
                        anchorName: Properties.Resources.ExpressionAnchorNotFoundName,
                        anchorValue: "0.00",
                        type: DataType.Numeric
                        );
                }
            }

            return expressionData;
        }


        private string GetAnchorValue(string anchorId, IRatDocument document)
        {
            return _anchorValuesService.GetAnchorValue(anchorId, document);
        }

        /// <summary>
        /// Example: "[2019 Total]" loses its brackets to become "2019 Total", then gains a leading
        /// underscore because it starts with a digit, giving "_2019 Total". Removing the brackets
        /// means that the "[name]" wrapping in ConvertToExpressionWithAnchorNames produces a single
        /// bracket pair.
        /// </summary>
        private string GetAnchorFullNameWithoutBrackets(string tagAnchorId, IRatDocument document)
        {
            return GetAnchorFullName(tagAnchorId, document)
                .Into(RemoveSquareBrackets)
                .Into(AddUnderscoreToStartIfNeeded);
        }

        /// <summary>
        /// A name that is unique in the document is used as it is; otherwise the full name from the
        /// naming service is used. Any clashes that remain are numbered later by AddValue.
        /// </summary>
        private string GetAnchorFullName(string tagAnchorId, IRatDocument document)
        {
            if (document.TagAnchors.DoesTagAnchorHaveUniqueName(tagAnchorId))
            {
                return document.TagAnchors.Find(tagAnchorId).Name.AsValue();			
            }

            return _tagAnchorNamingService.GetTagAnchorFullName(tagAnchorId, document);
        }

        private static string RemoveSquareBrackets(string text)
        {
            return text.Replace("[", string.Empty).Replace("]", string.Empty);
        }

        /// <summary>
        /// Prepends an underscore when the name starts with anything other than a letter or an
        /// underscore, such as a digit or a space. First() throws InvalidOperationException on an
        /// empty name.
        /// </summary>
        private static string AddUnderscoreToStartIfNeeded(string text)
        {
            var firstChar = text.First();
            if (!char.IsLetter(firstChar) && firstChar != '_')
            {
                return "_" + text;
            }
            return text;
        }

        /// <summary>
        /// Maps the anchor's data type through the validation service, passing an empty second
        /// argument, and falls back to Numeric when the anchor cannot be found.
        /// </summary>
        private DataType GetAnchorType(string tagAnchorId, IRatDocument document)
        {
            var tagAnchor = document.TagAnchors.TryFind(tagAnchorId);
            if (tagAnchor != null)
            {
                return _validationService.GetTagDataType(tagAnchor.Data.Type, string.Empty);			
            }

            return DataType.Numeric;
        }
    }

    /// <summary>
    /// A class used to identify, store and pass data that can be used by the Expression Calculator. It is used also to provide the correct
    /// binding sources for the expression fields in the Custom Validations.<br/>
    /// It implements the <see cref="ICustomTypeDescriptor"/>, which will help us provide the expression objects both at compile and runtime.
    /// </summary>
    public class ExpressionDataBag : IExpressionDataBag, ICustomTypeDescriptor
    {
        /// <summary>
        /// Descriptors handed out by GetProperties, one for each key in _data, in insertion order.
        /// </summary>
        private readonly List<PropertyDescriptor> _props = new List<PropertyDescriptor>();

        /// <summary>
        /// Current value of each property, keyed by property name; the descriptors' getters and
        /// setters read and write this dictionary.
        /// </summary>
        private readonly Dictionary<string, object> _data;

        /// <summary>
        /// Maps each anchor id to the property name it was stored under, which may carry a numeric
        /// suffix; the text conversions in ExpressionDataService read it.
        /// </summary>
        private readonly Dictionary<string, string> _namesByAnchorIdMap;

        public ExpressionDataBag()
        {
            _data = new Dictionary<string, object>();
            _namesByAnchorIdMap = new Dictionary<string, string>();
        }

        /// <summary>
        /// Registers a new key with a default value of its type and a descriptor whose getter reads
        /// the live _data entry, so later writes to _data are seen through the descriptor. The
        /// setter casts to the declared type and throws InvalidCastException on a value of another
        /// type. An existing key is left untouched, including its type.
        /// </summary>
        private void CreatePropertyIfPropertyDoesNotExist(string key, string description, DataType type)
        {
            if (!_data.ContainsKey(key))
            {
                switch (type)
                {
                    case DataType.Date:
                        _data.Add(key, DateTime.Now);
                        _props.Add(new DynamicPropertyDescriptor(typeof(ExpressionDataBag), key, typeof(DateTime), p => _data[key], (p, newValue) => _data[key] = (DateTime)newValue, description));
                        break;
                    case DataType.Numeric:
                        _data.Add(key, 0.0m);
                        _props.Add(new DynamicPropertyDescriptor(typeof(ExpressionDataBag), key, typeof(decimal), p => _data[key], (p, newValue) => _data[key] = (decimal)newValue, description));
                        break;
                    default:
                        _data.Add(key, string.Empty);
                        _props.Add(new DynamicPropertyDescriptor(typeof(ExpressionDataBag), key, typeof(string), p => _data[key], (p, newValue) => _data[key] = (string)newValue, description));
                        break;
                }
            }
        }

        public void RemoveEntry(string columnIndexName)
        {
            if (_data.ContainsKey(columnIndexName))
            {
                _data.Remove(columnIndexName);
                _props.RemoveAll(p => p.Name == columnIndexName);
            }
        }

        #region ICustomTypeDescriptor impl

        /// <summary>
        /// These members pass true for noCustomTypeDesc, so TypeDescriptor uses the default
        /// reflection-based description instead of calling back into this object.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// The attribute filter is ignored: the same dynamic property list comes back either way,
        /// as a new collection on each call.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return new PropertyDescriptorCollection(_props.ToArray());
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return new PropertyDescriptorCollection(_props.ToArray());
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion

        /// <summary>
        /// A free name is used as it is. A taken name gets the lowest free numeric suffix: if
        /// "Total" and "Total 1" exist, the new entry is stored as "Total 2". The description
        /// reaches the descriptor only when a new property is created. Adding an anchorId that is
        /// already in the map throws ArgumentException.
        /// </summary>
        public void AddValue(string anchorId, string anchorName, string anchorValue, DataType type, string description = "")
        {
            if (!_data.ContainsKey(anchorName))
            {
                SetLocalValue(anchorName, description, anchorValue, type);
                _namesByAnchorIdMap.Add(anchorId, anchorName);
            }
            else
            {
                int count = 0;
                bool found = true;
                string fixedPropertyName = string.Empty;
                while (found)
                {
                    count++;

                    fixedPropertyName = $"{anchorName} {count}";
                    found = _data.ContainsKey(fixedPropertyName);
                }

                SetLocalValue(fixedPropertyName, description, anchorValue, type);
                _namesByAnchorIdMap.Add(anchorId, fixedPropertyName);
            }
        }

        /// <summary>
        /// Returns null both for an unknown name and for a date that was stored from empty text.
        /// </summary>
        public object GetValueByAnchorName(string anchorName)
        {
            if (!_data.TryGetValue(anchorName, out object value))
            {
                return null;
            }

            return value;
        }

        /// <summary>
        /// Parses with the invariant culture, so "1234.50" gives 1234.50m regardless of the user's
        /// locale. Empty date text stores null, while null or invalid numeric text and invalid date
        /// text throw from the Parse calls.
        /// </summary>
        private void SetLocalValue(string anchorName, string description, string anchorValue, DataType type)
        {
            CreatePropertyIfPropertyDoesNotExist(anchorName, description, type);

            switch (type)
            {
                case DataType.Date:
                    _data[anchorName] = !string.IsNullOrEmpty(anchorValue) ? (DateTime?)DateTime.Parse(anchorValue, CultureInfo.InvariantCulture) : null;
                    break;
                case DataType.Numeric:
                    _data[anchorName] = decimal.Parse(anchorValue, CultureInfo.InvariantCulture);
                    break;
                default:
                    _data[anchorName] = anchorValue;
                    break;
            }
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy.
        /// </summary>
        public IDictionary<string, string> GetNamesByAnchorIdMap()
        {
            return _namesByAnchorIdMap;
        }
    }
}
