/*
 * Decides whether a taxonomy node can be tagged with the selected dimension members. It asks the
 * hypercube service for the node's hypercubes under a role, marks the selected members in them,
 * and takes the first enabled hypercube whose dimensions are all complete. Validate stores the
 * node and role in fields, runs that search and reports success when ContextElement is anything
 * but NotSet. ValidHyperCube and ContextElement keep the latest outcome for tag builders to read,
 * and subclasses reuse IsContextSet and set ContextElement themselves.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Tagging.Contracts;
using TaxonomyData;

namespace Tagging.TableDefinitionTagging.DimensionalValidators
{
   internal class FullDimensionalValidator : IFullDimensionalValidator
   {
      private readonly ITaxonomyHypercubesService _taxonomyHypercubesService;
      private readonly ICurrentDocumentService _currentDocumentService;
      private TaxonomyNode _taxonomyNode;
      private string _hypercubeRole;

      protected readonly ApplicationTaxonomy Taxonomy;

      public FullDimensionalValidator(ApplicationTaxonomy taxonomy, IEnumerable<BaseDomainMemberReference> selectedDimensionMembers, ITaxonomyHypercubesService taxonomyHypercubesService, ICurrentDocumentService currentDocumentService)
      {
         Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();
         Ensure.That(taxonomyHypercubesService, nameof(taxonomyHypercubesService)).IsNotNull();
         Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
         Ensure.That(selectedDimensionMembers, nameof(selectedDimensionMembers)).IsNotNull();

         this.Taxonomy = taxonomy;
         this._taxonomyHypercubesService = taxonomyHypercubesService;
         this._currentDocumentService = currentDocumentService;
         this.SelectedDimensionMembers = selectedDimensionMembers;
         // Starts as NotSet, so IsContextSet reports false until a validation succeeds.
         this.ContextElement = ContextElementType.NotSet;
      }

      public HypercubeNode ValidHyperCube { get; private set; }

      public ContextElementType ContextElement { get; protected set; }

      public IEnumerable<BaseDomainMemberReference> SelectedDimensionMembers { get; private set; }

      public virtual bool Validate(TaxonomyNode taxonomyNode, string hypercubeRole, ValidationMode mode)
      {
         Ensure.That(taxonomyNode, nameof(taxonomyNode)).IsNotNull();
         Ensure.That(hypercubeRole, nameof(hypercubeRole)).IsNotNull();

         this._taxonomyNode = taxonomyNode;
         this._hypercubeRole = hypercubeRole;

         this.DoFullValidation();

         return this.IsContextSet();
      }

      private void DoFullValidation()
      {
         var definitionChildrenHypercubes = this.GetHypercubesWithSelectedDimensionMembers();

         // A null result, meaning no hypercubes or none both enabled and complete, resets
         // ContextElement to NotSet. An earlier success on the same instance therefore does not
         // carry over.
         this.ValidHyperCube = this.GetValidHypercube(definitionChildrenHypercubes);
         if (this.ValidHyperCube != null)
         {
            this.ContextElement = this.ValidHyperCube.ContextElement;
         }
         else
         {
            this.ContextElement = ContextElementType.NotSet;
         }
      }

      private IEnumerable<HypercubeNode> GetHypercubesWithSelectedDimensionMembers()
      {
         // ToList fixes the set of hypercubes, so the member selection on the next line is applied
         // to the same list that is then searched.
         var definitionChildrenHypercubes = this._taxonomyHypercubesService.GetHypercubesForNode(this.Taxonomy, this._taxonomyNode.Id, this._currentDocumentService.CurrentDocument.TypedDomainMembers, this._hypercubeRole).ToList();
         this._taxonomyHypercubesService.SelectDomainMembersInHypercubes(definitionChildrenHypercubes, this.Taxonomy, this.SelectedDimensionMembers, this.SelectedDimensionMembers);
         return definitionChildrenHypercubes;
      }

      protected bool IsContextSet()
      {
         return this.ContextElement != ContextElementType.NotSet;
      }

      private HypercubeNode GetValidHypercube(IEnumerable<HypercubeNode> hypercubes)
      {
         // When several hypercubes qualify, the first one in the service's order wins. All on an
         // empty Dimensions list is true, so an enabled hypercube with no dimensions counts as
         // complete.
         return hypercubes.FirstOrDefault(h => h.IsEnabled && this.AreAllDimensionsComplete(h));
      }

      private bool AreAllDimensionsComplete(HypercubeNode hypercube)
      {
         return hypercube.Dimensions.All(dimension => dimension.State == DimensionState.DefaultComplete || dimension.State == DimensionState.ExplicitComplete);
      }
   }
}
