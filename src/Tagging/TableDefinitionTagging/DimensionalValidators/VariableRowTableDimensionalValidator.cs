/*
 * Validates cells of a variable-row table in two ways. The first cell of a row gets full hypercube
 * validation; on success in RefreshLinks mode it records its selected members and node as a
 * dimensional key. Other cells pass when a matching key was recorded, and they take the taxonomy's
 * common context. Because first-row validators fill the shared key index, a first-row cell must be
 * validated before the cells that look up its key.
 */
using System.Collections.Generic;
using Data;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Tagging.Contracts;
using TaxonomyData;

namespace Tagging.TableDefinitionTagging.DimensionalValidators
{
   internal sealed class VariableRowTableDimensionalValidator : FullDimensionalValidator, IVariableRowTableDimensionalValidator
   {
      private readonly DimensionalKeyIndex _validDimensionalKeys;
      public VariableRowTableDimensionalValidator(ApplicationTaxonomy taxonomy, IEnumerable<BaseDomainMemberReference> selectedDimensionMembers, ITaxonomyHypercubesService taxonomyHypercubesService, ICurrentDocumentService currentDocumentService, DimensionalKeyIndex validDimensionalKeys) : base(taxonomy, selectedDimensionMembers, taxonomyHypercubesService, currentDocumentService)
      {
         this._validDimensionalKeys = validDimensionalKeys;
      }

      public bool IsFirstRowCell { get; set; }

      /// <summary>
      /// Both paths leave their outcome in ContextElement, so the result is read the same way
      /// whichever path ran.
      /// </summary>
      public override bool Validate(TaxonomyNode taxonomyNode, string hypercubeRole, ValidationMode mode)
      {
         if (this.IsFirstRowCell)
         {
            this.FullyValidateFirstRowCell(taxonomyNode, hypercubeRole, mode);
         }
         else
         {
            this.TryFindDimensionallyEqualFirstRowCell(taxonomyNode, mode);
         }

         return this.IsContextSet();
      }

      private void FullyValidateFirstRowCell(TaxonomyNode taxonomyNode, string hypercubeRole, ValidationMode mode)
      {
         // The base return value is ignored here; the ValidHyperCube left by the base run decides
         // whether a key is recorded.
         base.Validate(taxonomyNode, hypercubeRole, mode);

         // Keys are recorded only in RefreshLinks mode and only when a valid hypercube was
         // found.
         if (this.ValidHyperCube != null && mode == ValidationMode.RefreshLinks)
         {
            this._validDimensionalKeys.AddDimensionalKey(this.SelectedDimensionMembers, taxonomyNode);
         }
      }

      private void TryFindDimensionallyEqualFirstRowCell(TaxonomyNode taxonomyNode, ValidationMode mode)
      {
         // Outside RefreshLinks mode the cell is accepted without a key lookup. A match leaves
         // ValidHyperCube null here, as no hypercube validation runs.
         if (mode != ValidationMode.RefreshLinks || this._validDimensionalKeys.ContainsDimensionalKey(this.SelectedDimensionMembers, taxonomyNode))
         {
            this.ContextElement = this.Taxonomy.Definition.CommonContext;
         }
         else
         {
            this.ContextElement = ContextElementType.NotSet;
         }
      }
   }
}
