/*
 * Validation internals are reached through the Unity container, named registrations and
 * reflection, because several of the types under test are internal and can only be found by their
 * full names. CreateContainer holds the module set that DocumentValidationTests builds on. Where a
 * container-built service would drag in WPF, the test constructs the class directly, giving it
 * either an uninitialized object or a local IReportVariableService stub.
 * JoinedModules.ResolveInternal and Call resolve an internal interface by name and invoke its
 * methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Common.Helpers;
using Data;
using Data.Enums;
using RefreshLinks;
using Services.Interfaces;
using Tagging;
using Unity;
using Validation;
using Validation.Contracts.CustomValidation;
using Validation.Contracts.ExpressionCalculator;
using Xunit;

namespace GalveRia.Tests.Validation
{
    /// <summary>
    /// Authority rules, custom rules and the expression calculator as ValidationModule registers
    /// them among the modules they rest on. Authority validators judge an IRatDocument and the DPM
    /// rules come from an ApplicationTaxonomy, neither of which Mono can build (a WPF font, WPF
    /// colours); a custom rule and the expression data take the current document service, which
    /// reaches MessageService (WPF's MessageBoxResult), so those run on Windows only.
    /// </summary>
    public class ValidationRulesTests
    {
        /// <summary>
        /// DocumentValidationTests starts from this container and adds the linkbase, calculation
        /// and export modules on top of it.
        /// </summary>
        internal static IUnityContainer CreateContainer()
        {
            var container = JoinedModules.CreateWithServices();
            JoinedModules.Initialize(new RefreshLinksModule(container));
            JoinedModules.InitializeDocumentSegments(container);
            JoinedModules.Initialize(new TaggingModule(container));
            return container;
        }

        [Fact]
        public void EveryFreeFormatAuthorityRuleHasACategoryAndAValidatorForItsCondition()
        {
            var container = CreateContainer();
            // Exactly one registration has IAuthorityValidationRule as its first generic argument;
            // Single throws if there are none or several. The resolved delegate is then invoked
            // per rule through DynamicInvoke.
            var validatorFactory = (Delegate)container.Resolve(container.Registrations.Single(r =>
                r.RegisteredType.IsGenericType && r.RegisteredType.GetGenericArguments()[0] == typeof(IAuthorityValidationRule)).RegisteredType);

            // Free-format rules are matched by interface name and resolved by their registration
            // names, each cast to the shared rule interface.
            var rules = container.Registrations
                .Where(r => r.RegisteredType.Name == "IFreeFormatAuthorityValidationRule")
                .Select(r => (IAuthorityValidationRule)container.Resolve(r.RegisteredType, r.Name))
                .ToList();

            // The count is pinned, so adding or removing a free-format rule means updating this
            // number.
            Assert.Equal(6, rules.Count);
            Assert.All(rules, rule => Assert.False(string.IsNullOrEmpty(rule.Category)));
            Assert.All(rules, rule => Assert.NotNull(validatorFactory.DynamicInvoke(rule)));
        }

        [Fact]
        public void WholeNumberFactsComparedInHundredsDifferUnlessTheyRoundToTheSameHundred()
        {
            // The private helper is looked up by name; passing true to GetType makes a renamed
            // type fail here rather than with a null.
            var round = typeof(ValidationModule).Assembly.GetType("Validation.Authority.Validators.DistinctFactValuesDetector", true)
                .GetMethod("GetRoundedValue", BindingFlags.NonPublic | BindingFlags.Static);

            // With -2, 1200 and 3400 stay apart, while 1249 and 1201 both come out as 1200.
            Assert.NotEqual(round.Invoke(null, new object[] { 1200, -2 }), round.Invoke(null, new object[] { 3400, -2 }));
            Assert.Equal(round.Invoke(null, new object[] { 1249, -2 }), round.Invoke(null, new object[] { 1201, -2 }));
        }

        [Fact]
        public void ANotEqualToSetRuleBrokenByATagOfTheNamedElementFailsWithTheFailWording()
        {
            var container = CreateContainer();
            var document = ValidationResultsTests.CreateDpmDocument(container);
            // A tag's constructor starts WPF change tracking, so the tag is made without it.
            var tag = (XbrlTagData)FormatterServices.GetUninitializedObject(typeof(XbrlTagData));
            // Id is set through its backing field by reflection, since the uninitialized tag has
            // no value.
            typeof(XbrlTagData).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tag, "t1");
            tag.ElementName = "ex:Assets";
            document.XbrlTags.Add(tag);
            document.XbrlTags.SaveChanges();
            // The concrete rule type is internal, so it is created by its full name.
            var rule = (IAuthorityValidationRule)Activator.CreateInstance(
                typeof(ValidationModule).Assembly.GetType("Validation.Authority.Rules.AuthorityValidationRule", true));
            // NotEqualToSet on a tag's element name with value ex:Assets is broken here, because
            // the document now holds a tag with exactly that element.
            rule.ConditionType = ValidationConditionType.NotEqualToSet;
            rule.XbrlItemTypeAndField = ValidationXbrlItemTypeAndField.Tag_ElementName;
            rule.XbrlFieldValue = "ex:Assets";
            rule.XbrlReadableName = "Assets";

            const string Engine = "Validation.Authority.IAuthorityValidationRuleEngine";
            // Single fails unless the engine returns exactly one result for this one rule and one
            // tag.
            var result = ((IEnumerable)JoinedModules.Call(JoinedModules.ResolveInternal(container, Engine), Engine, "Validate", rule, document))
                .Cast<object>().Single();

            Assert.False((bool)result.GetType().GetProperty("PassOrFail").GetValue(result));
            // The expected message is the resource format filled with the field's description and
            // the rule's readable name.
            Assert.Equal(string.Format(global::Validation.Properties.Resources.GreaterThanEqualToValidatorFailMessage,
                    ValidationXbrlItemTypeAndField.Tag_ElementName.GetDescription(), "Assets"),
                result.GetType().GetProperty("Message").GetValue(result));
        }

        [WindowsFact]
        public void SuppressionRuleHoldsWhenEveryAnchorIsZero()
        {
            var rule = CreateContainer().Resolve<ICustomSuppressionRuleFactory>().CreateSuppressIfAllValuesAreZeroRule(new[] { "A1", "B2" });

            Assert.Equal(CustomValidationRuleType.ContentSuppression, rule.Type);
            // Each anchor becomes "id=0", joined with " And " inside IF, so A1 and B2 give the
            // expression shown.
            Assert.Equal("IF(A1=0 And B2=0 ,true,false)", rule.InvariantExpression);
            Assert.Equal(new[] { "A1", "B2" }, rule.AnchorIds);
        }

        [WindowsFact]
        public void NamesInAnExpressionBecomeAnchorIdsLongestOneWordNameFirst()
        {
            var dataService = CreateContainer().Resolve<IExpressionDataService>();
            var data = dataService.GetReportVariablesExpressionData();
            data.AddValue("A1", "Rev", "1", DataType.Numeric);
            data.AddValue("A2", "Revenue", "2", DataType.Numeric);
            data.AddValue("A3", "Net Profit", "3", DataType.Numeric);
            // Two variables share the name Rev: A1 and A4.
            data.AddValue("A4", "Rev", "4", DataType.Numeric);

            // Unbracketed Revenue becomes A2 rather than A1 followed by "enue", because the longer
            // name is matched first; [Rev 1] picks the second Rev, A4.
            var withIds = dataService.ConvertToExpressionWithAnchorIds("Revenue - Rev + [Net Profit] + [Rev 1]", data);

            Assert.Equal("A2 - A1 + A3 + A4", withIds);
            // Converting back wraps every name in brackets, including the duplicate's [Rev 1].
            Assert.Equal("[Revenue] - [Rev] + [Net Profit] + [Rev 1]", dataService.ConvertToExpressionWithAnchorNames(withIds, data));
        }

        [Fact]
        public void AScaleReportVariableGoesIntoTheExpressionDataAsItsHeaderText()
        {
            // Every loaded document offers a variable per scale, valued with the table header text.
            var thousands = new ReportVariable { VariableType = ReportVariableType.Scale, RootItemID = "3", DisplayName = "Thousands", Value = "'000" };
            var assembly = typeof(ValidationModule).Assembly;
            // The service is built directly with a stub variable source and an uninitialized
            // factory, avoiding the container path that needs the current document service.
            var dataService = (IExpressionDataService)Activator.CreateInstance(
                assembly.GetType("Validation.ExpressionCalculator.ExpressionDataService", true),
                new ReportVariables(thousands),
                FormatterServices.GetUninitializedObject(assembly.GetType("Validation.ExpressionCalculator.ExpressionDataFactory", true)));

            var data = dataService.GetReportVariablesExpressionData();

            // The map is indexed by the display name, and its value is passed to
            // GetValueByAnchorName, which returns the scale's header text.
            Assert.Equal("'000", data.GetValueByAnchorName(data.GetNamesByAnchorIdMap()["Thousands"]));
        }

        /// <summary>
        /// Only GetReportVariables is served, and it returns the same array whatever
        /// includeCustomEntry is; every other member throws, so any unexpected call fails the test.
        /// </summary>
        private sealed class ReportVariables : IReportVariableService
        {
            private readonly IReportVariable[] _variables;

            public ReportVariables(params IReportVariable[] variables) => _variables = variables;

            public bool ShouldSuppressReportVariableChangedEvent { get; set; }

            public IEnumerable<IReportVariable> GetReportVariables(bool includeCustomEntry) => _variables;

            public void LoadDocument(IRatDocument document) => throw new NotSupportedException();

            public IEnumerable<IReportVariableHierarchyItem> GetReportVariablesHierarchy(bool includeCustomEntry) => throw new NotSupportedException();

            public IReadOnlyCollection<string> RefreshReportVariablesDataAdaptors(IEnumerable<IRefreshReportVariablesDataAdaptor> reportVariablesDataAdaptors,
                IRatDocument document, IReadOnlyCollection<IReportVariable> reportVariablesToRefresh) => throw new NotSupportedException();
        }
    }
}
