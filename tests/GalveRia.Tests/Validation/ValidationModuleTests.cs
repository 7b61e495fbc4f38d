/*
 * Checks what ValidationModule alone registers. The excluded-rule resolver factories take either a
 * list of ids or one settings string, and the DPM rule factory parses a rule element. Each method
 * builds its own container, so no registration is shared between them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Unity;
using Validation;
using Validation.Contracts;
using Xunit;
using IDpmValidationRuleFactory = Validation.Contracts.DpmValidation.IDpmValidationRuleFactory;

namespace GalveRia.Tests.Validation
{
    /// <summary>
    /// Validation as ValidationModule registers it: the resolvers that leave excluded rules out of
    /// formula and calculation validation, and the factory that reads DPM rules from a taxonomy.
    /// </summary>
    public class ValidationModuleTests
    {
        private static IUnityContainer CreateContainer()
        {
            // A bare container with only ValidationModule initialized. Nothing else has to be
            // registered for these resolutions to succeed.
            var container = new UnityContainer();
            new ValidationModule(container).Initialize();
            return container;
        }

        [Fact]
        public void ExcludedRulesAreMatchedByIdIgnoringCaseOrByWildcard()
        {
            var resolverFactory = CreateContainer().Resolve<Func<IEnumerable<string>, IExcludedRuleResolver>>();

            // "v02*_h" is a wildcard pattern. It matches "v0245_h" below, while "v0011_m" matches
            // neither entry.
            var resolver = resolverFactory(new[] { "v0010_m", "v02*_h" });

            // The stored id is lower case, so this match shows the comparison ignores case.
            Assert.True(resolver.IsExcludedRule("V0010_M"));
            Assert.True(resolver.IsExcludedRule("v0245_h"));
            Assert.False(resolver.IsExcludedRule("v0011_m"));
        }

        [Fact]
        public void ExclusionListFromSettingsIsSplitIntoRuleIds()
        {
            var resolverFactory = CreateContainer().Resolve<Func<string, IExcludedRuleResolver>>();

            // One comma-separated string, with a space after the comma. "v0020_m" still matches,
            // so the split entries are trimmed.
            var resolver = resolverFactory("v0010_m, v0020_m");

            Assert.True(resolver.IsExcludedRule("v0020_m"));
            Assert.False(resolver.IsExcludedRule("v0030_m"));
        }

        [Fact]
        public void DpmRuleIsReadFromItsXml()
        {
            var factory = CreateContainer().Resolve<IDpmValidationRuleFactory>();

            var rule = factory.FromXml(XElement.Parse(
                "<DpmValidationRule><ValidationId>v0010_m</ValidationId><Scope>T1</Scope><Formula>1 = 1</Formula></DpmValidationRule>"));

            Assert.Equal("v0010_m", rule.ValidationId);
        }

        [Fact]
        public void DpmRuleWithoutFormulaIsRejected()
        {
            var factory = CreateContainer().Resolve<IDpmValidationRuleFactory>();

            // A rule element with no Formula child fails with InvalidOperationException, and the
            // message names the missing element.
            var exception = Assert.Throws<InvalidOperationException>(() => factory.FromXml(XElement.Parse(
                "<DpmValidationRule><ValidationId>v0010_m</ValidationId><Scope>T1</Scope></DpmValidationRule>")));

            Assert.Contains("Formula", exception.Message);
        }
    }
}
