/*
 * Registers the validation feature's services in a Unity container. Initialize runs six
 * registration groups in turn: expression calculation, custom rules, authority rules,
 * excluded-rule resolvers, DPM taxonomy validation and the top-level validation services. Most
 * mappings are transient, so each resolve builds a new object. The services that use
 * ContainerControlledLifetimeManager are instead shared by everything resolved from this
 * container. Several entries are factory delegates that resolve from the container when called,
 * passing runtime values in by constructor parameter name or by dependency type. Named
 * registrations let a string key pick one implementation of a shared interface.
 */
namespace Validation
{
   using System;
   using System.Collections.Generic;
   using System.Xml.Xsl;

   using EnsureThat;

   using Unity;
   using Unity.Lifetime;
   using Unity.Injection;
   using Unity.Resolution;

   using Prism.Modularity;

   using Common.CustomInjections;
   using Common.ViewModelInfrastructure;
   using Validation.Authority;
   using Validation.Authority.Rules;
   using Validation.Authority.Validators;
   using Validation.Contracts;
   using Validation.Contracts.CustomValidation;
   using Validation.Contracts.DpmValidation;
   using Validation.Contracts.ExpressionCalculator;
   using Validation.Custom;
   using Validation.ExpressionCalculator;
   using Validation.Taxonomy;
   using Validation.Taxonomy.DpmRuleExplosion;
   using Validation.Taxonomy.DpmRuleInitialization;
   using static Validation.Taxonomy.DpmValidationResult;
   using Validation.Taxonomy.DpmValidationRule;
   using Validation.Taxonomy.XPath;
   using Validation.Taxonomy.XPath.Functions;

   using Data;
   using Data.Interfaces;

   /// <summary>
   /// Implements Prism's IModule; all of its work happens in Initialize, and the constructor only
   /// stores the container.
   /// </summary>
   public class ValidationModule : IModule
   {
      /// <summary>
      /// Captured by every factory lambda registered as an instance below, so those delegates
      /// always resolve from this container, wherever they are later invoked.
      /// </summary>
      private readonly IUnityContainer _container;

      public ValidationModule(IUnityContainer container)
      {
         // Fails before any state is stored, so a module built without a container can never reach
         // Initialize with a null field.
         Ensure.That(container, nameof(container)).IsNotNull();
         _container = container;
      }

      /// <summary>
      /// Each group only adds registrations and none resolves anything here. The delegates resolve
      /// lazily when called, so they can refer to mappings made by groups later in this sequence.
      /// </summary>
      public void Initialize()
      {
         RegisterExpressionCalculation();
         RegisterCustomValidation();
         RegisterAuthorityValidation();
         RegisterExcludedRuleResolverFactory();
         RegisterTaxonomyValidation();
         RegisterValidationServices();
      }

      /// <summary>
      /// Plain transient mappings: every consumer gets its own calculation service and data
      /// objects.
      /// </summary>
      private void RegisterExpressionCalculation()
      {
         _container.RegisterType<IExpressionCalculationService, ExpressionCalculationService>();
         _container.RegisterType<IExpressionDataFactory, ExpressionDataFactory>();
         _container.RegisterType<IExpressionDataService, ExpressionDataService>();
      }

      private void RegisterCustomValidation()
      {
         // ContainerControlledLifetimeManager keeps one instance per container, so all consumers
         // share the same custom validation service and categories service, including any state
         // they hold.
         _container.RegisterType<ICustomValidationService, CustomValidationService>(
            new ContainerControlledLifetimeManager());
         _container.RegisterType<ICustomCategoriesService, CustomCategoriesService>(
            new ContainerControlledLifetimeManager());

         _container.RegisterType<ICustomRulesValidator, CustomRulesValidator>();
         // The change tracker for custom rule view models is also a single shared instance, so
         // changes recorded through one consumer are visible to all others.
         _container.RegisterType<IPropertyChangeTracker<CustomValidationRuleViewModel>,
            CustomValidationRuleChangeTracker>(new ContainerControlledLifetimeManager());

         RegisterCustomValidationRuleFactory();
      }

      private void RegisterCustomValidationRuleFactory()
      {
         _container.RegisterType<ICustomValidationRuleViewModel, CustomValidationRuleViewModel>();
         _container.RegisterTypeFactory<Guid, ICustomValidationRuleViewModel>("id");
         _container.RegisterType<ICustomValidationRuleFactory, CustomValidationRuleFactory>();

         _container.RegisterType<ICustomSuppressionRuleFactory, CustomSuppressionRuleFactory>();
      }

      /// <summary>
      /// Authority validation: a transient rule engine and rule, the free-format rule set, and one
      /// IAuthorityValidator per ValidationConditionType, each registered under that enum value's
      /// name.
      /// </summary>
      private void RegisterAuthorityValidation()
      {
         _container.RegisterType<IAuthorityRulesValidator, AuthorityRulesValidator>();
         _container.RegisterType<IAuthorityValidationRuleEngine, AuthorityValidationRuleEngine>();
         _container.RegisterType<IAuthorityValidationRule, AuthorityValidationRule>();
         RegisterFreeFormatAuthorityValidationRuleFactory();

         // Named, so it is returned by ResolveAll for IFixedFormatAuthorityValidationRule, which
         // yields only named registrations.
         _container.RegisterType<IFixedFormatAuthorityValidationRule, InconsistentDuplicateFactsValidationRule>(
            nameof(InconsistentDuplicateFactsValidationRule));

         // The key is the enum name, e.g. ValidationConditionType.MustExist gives "MustExist". The
         // delegate at the end of this method builds the same string from a rule's ConditionType,
         // so a condition type without a registration here cannot be resolved.
         _container.RegisterType<IAuthorityValidator, MustExistValidator>(
            ValidationConditionType.MustExist.ToString());

         _container.RegisterType<IAuthorityValidator, IfExistsValidator>(ValidationConditionType.IfExists.ToString());

         _container.RegisterType<IAuthorityValidator, IfNotExistsValidator>(
            ValidationConditionType.IfNotExists.ToString());

         _container.RegisterType<IAuthorityValidator, GreaterThanValidator>(
            ValidationConditionType.GreaterThan.ToString());

         _container.RegisterType<IAuthorityValidator, GreaterThanEqualToValidator>(
            ValidationConditionType.GreaterThanEqualTo.ToString());

         _container.RegisterType<IAuthorityValidator, LessThanEqualToSetValidator>(
            ValidationConditionType.LessThanEqualToSet.ToString());

         _container.RegisterType<IAuthorityValidator, EqualToValidator>(
            ValidationConditionType.EqualTo.ToString());

         _container.RegisterType<IAuthorityValidator, OrComparisonValidator>(
            ValidationConditionType.OR.ToString());

         _container.RegisterType<IAuthorityValidator, EqualToSetValidator>(
            ValidationConditionType.EqualToSet.ToString());

         _container.RegisterType<IAuthorityValidator, NotEqualToSetValidator>(
            ValidationConditionType.NotEqualToSet.ToString());

         _container.RegisterType<IAuthorityValidator, AndComparisonValidator>(
            ValidationConditionType.AND.ToString());

         // The lookup goes by condition type, not class name: DuplicateValue maps to
         // InconsistentDuplicateFactsValidator.
         _container.RegisterType<IAuthorityValidator, InconsistentDuplicateFactsValidator>(
            ValidationConditionType.DuplicateValue.ToString());

         _container.RegisterType<IAuthorityValidator, ParagraphValidator>(
            ValidationConditionType.Paragraph.ToString());

         _container.RegisterType<IAuthorityValidator, ContainsValidator>(
            ValidationConditionType.Contains.ToString());

         _container.RegisterType<IAuthorityValidator, SubmittableTaxonomyEntryValidator>(
            ValidationConditionType.SubmittableTaxonomyEntry.ToString());

         _container.RegisterType<IAuthorityValidator, TaxonomyEntryCountValidator>(
            ValidationConditionType.TaxonomyEntryCount.ToString());

         _container.RegisterType<IAuthorityValidator, UsedEntityCountValidator>(
            ValidationConditionType.UsedEntityCount.ToString());

         _container.RegisterType<IAuthorityValidator, TupleValidator>(
            ValidationConditionType.Tuple.ToString());

         _container.RegisterType<IAuthorityValidator, TextTagLengthValidator>(
            ValidationConditionType.TextTagLength.ToString());

         // For a rule whose ConditionType is GreaterThan, this resolves GreaterThanValidator and
         // fills its constructor parameter named "rule" with that same rule object. A validator
         // whose parameter has another name gets no override, and Unity tries to build that
         // argument itself instead of using the given rule.
         _container.RegisterInstance<Func<IAuthorityValidationRule, IAuthorityValidator>>(
            rule => _container.Resolve<IAuthorityValidator>(rule.ConditionType.ToString(), new ParameterOverride("rule", rule)));

         _container.RegisterType<IDistinctFactValuesDetector, DistinctFactValuesDetector>();
      }

      /// <summary>
      /// Six free-format rules, each registered under its class name so that ResolveAll below can
      /// find them.
      /// </summary>
      private void RegisterFreeFormatAuthorityValidationRuleFactory()
      {
         _container.RegisterType<IFreeFormatAuthorityValidationRule, ParagraphValidationRule>(
            nameof(ParagraphValidationRule));

         _container.RegisterType<IFreeFormatAuthorityValidationRule, EmptyTagValidationRule>(
            nameof(EmptyTagValidationRule));

         _container.RegisterType<IFreeFormatAuthorityValidationRule, TaxonomyEntryValidationRule>(
            nameof(TaxonomyEntryValidationRule));

         _container.RegisterType<IFreeFormatAuthorityValidationRule, TaxonomyEntryCountValidationRule>(
            nameof(TaxonomyEntryCountValidationRule));

         _container.RegisterType<IFreeFormatAuthorityValidationRule, TuplesValidationRule>(
            nameof(TuplesValidationRule));

         // Also registered as an IFixedFormatAuthorityValidationRule above. Unity keys
         // registrations by interface plus name, so the two do not clash, and each interface
         // yields its own transient instance.
         _container.RegisterType<IFreeFormatAuthorityValidationRule, InconsistentDuplicateFactsValidationRule>(
            nameof(InconsistentDuplicateFactsValidationRule));
         
         // Each call returns a fresh instance of every named IFreeFormatAuthorityValidationRule. A
         // constructor parameter named "authority" in any of them, or in their dependencies,
         // receives the given display item.
         _container.RegisterInstance((Func<ValidationConfigurationDisplayItem, IEnumerable<IFreeFormatAuthorityValidationRule>>)(authority =>
            _container.ResolveAll<IFreeFormatAuthorityValidationRule>(new ParameterOverride("authority", authority))));

         _container.RegisterType<IFreeFormatAuthorityValidationRulesFactory, FreeFormatAuthorityValidationRulesFactory>();
      }

      /// <summary>
      /// Two named registrations of the same class. Each InjectionConstructor selects a constructor
      /// by parameter type: "str" uses the string constructor and "ien_str" the
      /// IEnumerable&lt;string&gt; one.
      /// </summary>
      private void RegisterExcludedRuleResolverFactory()
      {
         _container.RegisterType<IExcludedRuleResolver, ExcludedRuleResolver>(
            "str",
            new InjectionConstructor(typeof(string)));

         _container.RegisterType<IExcludedRuleResolver, ExcludedRuleResolver>(
            "ien_str",
            new InjectionConstructor(typeof(IEnumerable<string>)));

         // The factory receives c, the container performing the resolve. The delegate it builds
         // resolves the "str" registration, and DependencyOverride replaces every string
         // dependency in that build with param. For example, calling it with "X" yields an
         // ExcludedRuleResolver constructed with "X".
         _container.RegisterType<Func<string, IExcludedRuleResolver>>(
            new InjectionFactory(c => new Func<string, IExcludedRuleResolver>(
               param => c.Resolve<IExcludedRuleResolver>("str",
                  new DependencyOverride(typeof(string), param)))));

         // Same pattern for a sequence of strings: it resolves "ien_str" and overrides every
         // IEnumerable<string> dependency with the caller's value.
         _container.RegisterType<Func<IEnumerable<string>, IExcludedRuleResolver>>(
            new InjectionFactory(c => new Func<IEnumerable<string>, IExcludedRuleResolver>(
               param => c.Resolve<IExcludedRuleResolver>(
                  "ien_str",
                  new DependencyOverride(typeof(IEnumerable<string>), param)))));
      }

      /// <summary>
      /// DPM taxonomy validation: filtering, initialization, explosion, formula calculation and
      /// table cell access, all transient.
      /// </summary>
      private void RegisterTaxonomyValidation()
      {
         _container.RegisterType<ITableAliasResolver, TableAliasResolver>();
         _container.RegisterType<IDpmValidationRulesFilter, DpmValidationRulesFilter>();
         _container.RegisterType<IDpmRulesValidator, DpmRulesValidator>();

         _container.RegisterType<IDpmRulesInitializer, DpmRulesInitializer>();
         _container.RegisterType<IDpmCalculationService, DpmCalculationService>();
         _container.RegisterType<IDpmTaxonomyService, DpmTaxonomyService>();
         _container.RegisterType<IDpmValidationResultBuilder, DpmValidationResultBuilder>();

         _container.RegisterType<IExcludedRulesFilter, ExcludedRulesFilter>();
         _container.RegisterType<IRuleScopeVerificator, RuleScopeVerificator>();
         _container.RegisterType<INormalRulesInitializer, NormalRulesInitializer>();
         _container.RegisterType<IInnerExplosiveRulesInitializer, InnerExplosiveRulesInitializer>();
         _container.RegisterType<IOuterExplosiveRulesInitializer, OuterExplosiveRulesInitializer>();

         _container.RegisterType<IRuleExploder, RuleExploder>();
         _container.RegisterType<ISingleAxisRuleExploder, SingleAxisRuleExploder>();
         _container.RegisterType<ISingleAxisExpressionExploder, SingleAxisExpressionExploder>();
         _container.RegisterType<IZAxisExpressionExploder, ZAxisExpressionExploder>();
         _container.RegisterType<IRuleExplosionTablesDetector, RuleExplosionTablesDetector>();
         _container.RegisterType<ICellReferenceExploder, CellReferenceExploder>();
         _container.RegisterType<IMultiFormulaExpressionExploder, MultiFormulaExpressionExploder>();
         _container.RegisterType<IExpressionInnerPartsExploder, ExpressionInnerPartsExploder>();

         _container.RegisterType<IFormulaExpressionCalculationService, FormulaExpressionCalculationService>();
         _container.RegisterType<IFormulaFilterProcessor, FormulaFilterProcessor>();
         // Transient, so each direct resolve gets its own cache. Code that needs one shared cache
         // must pass the instance on, as the initializer factories below allow through their
         // cellCodesCache argument.
         _container.RegisterType<ITableCellCodesCache, TableCellCodesCache>();
         _container.RegisterType<ITableCellValueService, TableCellValueService>();
         _container.RegisterType<ITableCellSearchService, TableCellSearchService>();
         _container.RegisterType<ITableCellSearchCache, TableCellSearchCache>();

         _container.RegisterType<IContext, Context>();
         _container.RegisterType<IExpressionEvaluator, ExpressionEvaluator>();

         // Registered after the plain mappings; these delegates resolve ITableAliasResolver and
         // ITableCellCodesCache from them when they are called.
         RegisterTaxonomyValidationFactories();

         RegisterCustomXPathFunctionFactory();
      }

      private void RegisterTaxonomyValidationFactories()
      {
         // The same class serves two different interfaces of the same simple name, so both are
         // namespace-qualified. Being transient, each interface yields a separate instance.
         _container.RegisterType<Taxonomy.DpmValidationRule.IDpmValidationRuleFactory, DpmValidationRuleFactory>();
         _container.RegisterType<Contracts.DpmValidation.IDpmValidationRuleFactory, DpmValidationRuleFactory>();
         _container.RegisterType<IFormulaExpressionFactory, FormulaExpressionFactory>();
         // Each call builds a new alias resolver, with the constructor parameter named "taxonomy"
         // set to the given taxonomy.
         _container.RegisterInstance((Func<ApplicationTaxonomy, ITableAliasResolver>)(taxonomy =>
            _container.Resolve<ITableAliasResolver>(new ParameterOverride("taxonomy", taxonomy))));
         _container.RegisterType<ITableAliasResolverKeyFactory, TableAliasResolverKeyFactory>();
         _container.RegisterType<ITableCellEmptyValueFactory, TableCellEmptyValueFactory>();
         // Each call returns a new cache bound to the given tables container. Calling it twice for
         // one container gives two independent caches.
         _container.RegisterInstance((Func<ITablesContainer, ITableCellCodesCache>)(tablesContainer =>
            _container.Resolve<ITableCellCodesCache>(new ParameterOverride("tablesContainer", tablesContainer))));


         // The document fills both the "tablesContainer" and the "document" constructor
         // parameters, so one call hands the same object to both. The overrides name no target type,
         // so they reach the classes the initializer is built from (the exploders, the cell codes
         // cache, the explosion tables detector); their names must match those constructors'
         // parameter names, or Unity tries to resolve those parameters itself.
         _container.RegisterInstance((Func<IRatDocument, ITableCellCodesCache, IInnerExplosiveRulesInitializer>)
            ((document, cellCodesCache) =>
            _container.Resolve<IInnerExplosiveRulesInitializer>(
               new ParameterOverride("cellCodesCache", cellCodesCache),
               new ParameterOverride("tablesContainer", document),
               new ParameterOverride(nameof(document), document))));

         // Same override scheme as the inner initializer: the document serves as both
         // "tablesContainer" and "document", and the names must match
         // the constructor parameters of the classes OuterExplosiveRulesInitializer is built from.
         _container.RegisterInstance((Func<IRatDocument, ITableCellCodesCache, IOuterExplosiveRulesInitializer>)
            ((document, cellCodesCache) =>
            _container.Resolve<IOuterExplosiveRulesInitializer>(
               new ParameterOverride("cellCodesCache", cellCodesCache),
               new ParameterOverride("tablesContainer", document),
               new ParameterOverride(nameof(document), document))));
      }

      /// <summary>
      /// XPath extension functions are keyed by function name; IsFiledFunction is the only one
      /// registered here, under FunctionNames.IsFiled.
      /// </summary>
      private void RegisterCustomXPathFunctionFactory()
      {
         _container.RegisterType<IXsltContextFunction, IsFiledFunction>(FunctionNames.IsFiled);

         // Resolving an unregistered name through this delegate makes Unity throw a resolution
         // failure rather than return null, so callers must only pass registered names.
         _container.RegisterInstance((Func<string, IXsltContextFunction>)(
            functionName => _container.Resolve<IXsltContextFunction>(functionName)));
      }

      /// <summary>
      /// Top-level services that consumers of the module resolve, all transient and registered
      /// after the groups they depend on.
      /// </summary>
      private void RegisterValidationServices()
      {
         _container.RegisterType<IAuthorityAndCustomRulesValidationService, AuthorityAndCustomRulesValidationService>();
         _container.RegisterType<IEnrichedTaxonomyMessageResolver, EnrichedTaxonomyMessageResolver>();
         _container.RegisterType<IValidationMessageResolver, ValidationMessageResolver>();
         _container.RegisterType<IValidationRuleTagAnchorIdsResolvingService, ValidationRuleTagAnchorIdsResolvingService>();
         _container.RegisterType<IValidationResultConverter, ValidationResultConverter>();
         _container.RegisterType<IValidationMessageService, ValidationMessageService>();
         _container.RegisterType<IAnchorBookmarkLocationValidationService, AnchorBookmarkLocationValidationService>();
         _container.RegisterType<IDocumentValidationService, DocumentValidationService>();
      }
   }
}
