/*
 * Builds the three kinds of dimensional validator. Each gets its services from the factory's
 * injected dependencies, so callers pass only the taxonomy, the selected members and, for variable
 * rows, the key index. Every call returns a new instance, because validators keep per-call results
 * such as ValidHyperCube and ContextElement.
 */
using System.Collections.Generic;
using Data;
using EnsureThat;
using Prism.Logging;
using Services.Contracts;
using Services.Contracts.CurrentDocument;

namespace Tagging.TableDefinitionTagging.DimensionalValidators
{
   internal sealed class DimensionalValidatorFactory : IDimensionalValidatorFactory
   {
      private readonly ITaxonomyHypercubesService _taxonomyHypercubesService;
      private readonly ICurrentDocumentService _currentDocumentService;
      private readonly ILoggerFacade _logger;

      public DimensionalValidatorFactory(ITaxonomyHypercubesService taxonomyHypercubesService, ICurrentDocumentService currentDocumentService, ILoggerFacade logger)
      {
         Ensure.That(taxonomyHypercubesService, nameof(taxonomyHypercubesService)).IsNotNull();
         Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
         Ensure.That(logger, nameof(logger)).IsNotNull();

         this._taxonomyHypercubesService = taxonomyHypercubesService;
         this._currentDocumentService = currentDocumentService;
         this._logger = logger;
      }

      public IDimensionalValidator CreateFullDimensionalValidator(ApplicationTaxonomy taxonomy, IEnumerable<BaseDomainMemberReference> selectedDimensionMembers)
      {
         return new FullDimensionalValidator(taxonomy, selectedDimensionMembers, this._taxonomyHypercubesService, this._currentDocumentService);
      }

      /// <summary>
      /// For one variable-row table, pass the same index to every cell's validator: first-row
      /// validators add keys to it and the other cells look keys up in it. isFirstCell chooses
      /// which of those two paths Validate takes.
      /// </summary>
      public IDimensionalValidator CreateVariableRowTableDimensionalValidator(ApplicationTaxonomy taxonomy, IEnumerable<BaseDomainMemberReference> selectedDimensionMembers, DimensionalKeyIndex validDimensionalKeys, bool isFirstCell)
      {
         return new VariableRowTableDimensionalValidator(taxonomy, selectedDimensionMembers, this._taxonomyHypercubesService, this._currentDocumentService, validDimensionalKeys) { IsFirstRowCell = isFirstCell };
      }

      /// <summary>
      /// Only this validator receives the logger; the other two take the hypercube and document
      /// services instead.
      /// </summary>
      public IDimensionalValidator CreateCommonContextValidator(ApplicationTaxonomy taxonomy, IEnumerable<BaseDomainMemberReference> selectedDimensionMembers)
      {
         return new CommonContextValidator(taxonomy, selectedDimensionMembers, this._logger);
      }
   }
}
