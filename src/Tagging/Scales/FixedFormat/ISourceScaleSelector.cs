/*
 * Declares choosing a source scale from a default, a type name, a numeric kind and an adaptor.
 */
namespace Tagging.Scales.FixedFormat
{
    using Data;

    internal interface ISourceScaleSelector
    {
        IScale GetSourceScale(IScale defaultDocumentSorceDataScale, string typeName, NumericTypeEnum numericType, string dataAdaptorType);
    }
}
