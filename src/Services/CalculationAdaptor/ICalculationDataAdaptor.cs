/*
 * Contract for a data adaptor that recalculates values across a whole document or within one
 * segment, returning a status per string key.
 */
using Data;
using Data.Interfaces;
using System;
using System.Collections.Generic;

namespace Services.CalculationAdaptor
{
    public interface ICalculationDataAdaptor : IDataAdaptor, IDataTagProvider
    {
        IDictionary<string, CalculationAdaptorStatus> UpdateCalculationsForDocument(IRatDocument document);
        IDictionary<string, CalculationAdaptorStatus> UpdateCalculationsForSegment(IRatDocument document, Guid segmentId);
    }
}
