/*
 * Recalculates tagged values through the calculation data adaptor, for one segment or for the
 * whole document, and returns the keys whose status came back as Calculated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using EnsureThat;
using Services.CalculationAdaptor;
using Services.Contracts.Data;

namespace Services.Tagging
{
  internal sealed class CalculationsUpdateService : ICalculationsUpdateService
  {
    private readonly IDataService _dataService;

    public CalculationsUpdateService(IDataService dataService)
    {
      Ensure.That(dataService, nameof(dataService)).IsNotNull();
      _dataService = dataService;
    }

    public IEnumerable<string> UpdateCalculations(IRatDocument document, Guid? segmentId = null)
    {
      Ensure.That(document, nameof(document)).IsNotNull();
      // The adaptor is resolved by the full type name of CalculationDataAdaptor. If nothing is
      // found, or the result is not an ICalculationDataAdaptor, the method throws.
      if (!(_dataService.GetAdaptor(typeof(CalculationDataAdaptor).FullName) is ICalculationDataAdaptor calculationDataAdaptor))
      {
        throw new InvalidOperationException($"Cannot resolve {nameof(CalculationDataAdaptor)}");
      }

      // A null segmentId means the whole document.
      var affectedAnchorIds = segmentId != null ?
        calculationDataAdaptor.UpdateCalculationsForSegment(document, segmentId.Value) :
        calculationDataAdaptor.UpdateCalculationsForDocument(document);

      // Any other status is dropped. The result is a lazy query over the adaptor's returned pairs.
      return affectedAnchorIds.Where(c => c.Value == CalculationAdaptorStatus.Calculated).Select(c => c.Key);
    }
  }
}
