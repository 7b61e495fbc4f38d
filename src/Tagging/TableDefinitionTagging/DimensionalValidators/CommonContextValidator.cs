/*
 * Validates a cell by taking the taxonomy definition's common context instead of searching
 * hypercubes. The node and role are only null-checked, and the result depends only on whether the
 * taxonomy defines a common context. Tag builders read the outcome from ContextElement after
 * Validate returns.
 */
using System.Collections.Generic;
using Data;
using EnsureThat;
using Prism.Logging;
using Tagging.Contracts;
using Common.Extensions;
using TaxonomyData;

namespace Tagging.TableDefinitionTagging.DimensionalValidators
{
   internal sealed class CommonContextValidator : ICommonContextValidator
   {
      private readonly ApplicationTaxonomy _taxonomy;
      private readonly ILoggerFacade _logger;
      public CommonContextValidator(ApplicationTaxonomy taxonomy, IEnumerable<BaseDomainMemberReference> selectedDimensionMembers, ILoggerFacade logger)
      {
         Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();
         Ensure.That(selectedDimensionMembers, nameof(selectedDimensionMembers)).IsNotNull();
         Ensure.That(logger, nameof(logger)).IsNotNull();

         this._taxonomy = taxonomy;
         this.SelectedDimensionMembers = selectedDimensionMembers;
         this._logger = logger;
      }

      public HypercubeNode ValidHyperCube { get; private set; }

      public ContextElementType ContextElement { get; private set; }

      public IEnumerable<BaseDomainMemberReference> SelectedDimensionMembers { get; }

      public bool Validate(TaxonomyNode taxonomyNode, string hypercubeRole, ValidationMode mode)
      {
         Ensure.That(taxonomyNode, nameof(taxonomyNode)).IsNotNull();
         Ensure.That(hypercubeRole, nameof(hypercubeRole)).IsNotNull();

         // The value is read on every call, so it follows the current taxonomy definition. NotSet
         // means no common context exists, and the cell is rejected with a logged error.
         this.ContextElement = this._taxonomy.Definition.CommonContext;
          if (this.ContextElement == ContextElementType.NotSet)
          {
              this._logger.Error("Dimensionally non-valid cell was found in CommonContextValidator");
              return false;
          }

         return true;
      }
   }
}
