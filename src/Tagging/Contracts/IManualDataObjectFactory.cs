/*
 * Creates data objects for a document, entity and period that hold a default monetary or decimal
 * value.
 */
using Data;

namespace Tagging.Contracts
{
    public interface IManualDataObjectFactory
    {
        IGenericDataObject GetDataObjectHavingDefaultMonetaryValue(IRatDocument document, XbrlEntity entity, XbrlPeriod period);
        IGenericDataObject GetDataObjectHavingDefaultDecimalValue(IRatDocument document, XbrlEntity entity, XbrlPeriod period);
    }
}
