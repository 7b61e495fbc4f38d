/*
 * Builds an XBRL tag for a taxonomy node from a dimensional validator's outcome. It also builds
 * the node type, numeric type and tagging context that the anchor builder reads afterwards. Create
 * runs its steps in a dependent order: the node type decides the numeric type, and the numeric
 * type plus the selected members decide the unit. Next, the node's period and label types pick the
 * period, and all of these plus the validator's context element, hypercube and members go to the
 * tag builder. Last, the tagging context is made from the same period, current entity and unit.
 */
using System.Collections.Generic;
using Data;
using Data.Helpers;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.Validation;
using TaxonomyData;
using Tagging.Contracts;
using Tagging.Contracts.Units;
using Tagging.TableDefinitionTagging.DimensionalValidators;

namespace Tagging.TableDefinitionTagging.TableCellTagBuilders
{
   internal sealed class TagDataBuilder : ITagDataBuilder
   {
      private readonly ApplicationTaxonomy _taxonomy;
      private readonly IReportingSettingsService _reportingSettingsService;
      private readonly IValidationService _validationService;
      private readonly IXbrlTagBuilderFactory _xbrlTagBuilderFactory;
      private readonly ITagUnitService _tagUnitService;

      /// <summary>
      /// Hold the unit and period between SetTagUnitAndPeriod and the two build steps that follow,
      /// so the tag and the tagging context use the same values.
      /// </summary>
      private XbrlUnit _unitForTag;
      private XbrlPeriod _periodForTag;
      private TaxonomyNode _taxonomyNode;

      public TagDataBuilder(ApplicationTaxonomy taxonomy, IReportingSettingsService reportingSettingsService, IValidationService validationService, IXbrlTagBuilderFactory xbrlTagBuilderFactory, ITagUnitService tagUnitService)
      {
         Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();
         Ensure.That(validationService, nameof(validationService)).IsNotNull();
         Ensure.That(reportingSettingsService, nameof(reportingSettingsService)).IsNotNull();
         Ensure.That(xbrlTagBuilderFactory, nameof(xbrlTagBuilderFactory)).IsNotNull();
         Ensure.That(tagUnitService, nameof(tagUnitService)).IsNotNull();

         this._taxonomy = taxonomy;
         this._reportingSettingsService = reportingSettingsService;
         this._validationService = validationService;
         this._xbrlTagBuilderFactory = xbrlTagBuilderFactory;
         this._tagUnitService = tagUnitService;
      }

      public IXbrlTag Tag { get; private set; }

      public TaggingContext TaggingContext { get; private set; }

      public NumericTypeEnum NumericType { get; private set; }

      public string TaxonomyNodeType { get; private set; }

      public void Create(TaxonomyNode taxonomyNode, IDimensionalValidator dimensionalValidator, string id, bool isFixedFormatDocument)
      {
         Ensure.That(taxonomyNode, nameof(taxonomyNode)).IsNotNull();
         Ensure.That(dimensionalValidator, nameof(dimensionalValidator)).IsNotNull();
         Ensure.That(id, nameof(id)).IsNotNull();

         this._taxonomyNode = taxonomyNode;

         // Must run first, because SetTagUnitAndPeriod reads TaxonomyNodeType.
         this.SetTaxonomyNodeType();
         this.SetTagUnitAndPeriod(dimensionalValidator.SelectedDimensionMembers);
         this.CreateXbrlTag(dimensionalValidator, id, isFixedFormatDocument);
         this.CreateTaggingContext();
      }

      private void SetTagUnitAndPeriod(IEnumerable<BaseDomainMemberReference> domainMembers)
      {
         this.NumericType = this._validationService.GetNumericType(this.TaxonomyNodeType, this._taxonomy);
         this._unitForTag = this._tagUnitService.GetUnitForTag(this.NumericType, domainMembers);
         // TaggingHelper resolves the period from the reporting settings' periods, using the
         // node's period type and label type and the current period category id.
         this._periodForTag = TaggingHelper.GetPeriodReference(this._reportingSettingsService.Periods, this._taxonomyNode.PeriodType, this._taxonomyNode.LabelType, this._reportingSettingsService.CurrentPeriodCategoryId);
      }

      private void SetTaxonomyNodeType()
      {
         // An overridden type definition takes precedence and supplies its BaseType. For example,
         // a node whose override has BaseType X reports X rather than its own Type.
         this.TaxonomyNodeType = this._taxonomyNode.OverriddenTypeDefinition != null ? this._taxonomyNode.OverriddenTypeDefinition.BaseType : this._taxonomyNode.Type;
      }

      private void CreateXbrlTag(IDimensionalValidator dimensionalValidator, string id, bool isFixedFormatDocument)
      {
         // The validator's single ValidHyperCube is wrapped in a one-item list. Validators that
         // leave it null, such as the common-context path, pass a list holding one null entry.
         var xbrlTagBuilder = this._xbrlTagBuilderFactory.Create(id, isFixedFormatDocument)
                                                         .SetTaxonomyNode(this._taxonomy, this._taxonomyNode)
                                                         .SetSegmentAndScenarioContent(dimensionalValidator.ContextElement, new List<HypercubeNode>() { dimensionalValidator.ValidHyperCube }, dimensionalValidator.SelectedDimensionMembers)
                                                         .SetEntity(this._reportingSettingsService.CurrentEntity)
                                                         .SetPeriod(this._periodForTag)
                                                         .SetUnit(this._unitForTag);

         this.Tag = xbrlTagBuilder.GetTag();
      }

      private void CreateTaggingContext()
      {
         // The null-conditional access gives a null unit id when no unit was found for the tag.
         this.TaggingContext = new TaggingContext(this._periodForTag, this._reportingSettingsService.CurrentEntity.Id, this._unitForTag?.Id);
      }
   }
}
