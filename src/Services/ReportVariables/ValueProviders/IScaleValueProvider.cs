/*
 * Declares turning a scale, within a document, into a string value.
 */
using Data;

namespace Services.ReportVariables.ValueProviders
{
    internal interface IScaleValueProvider
    {
        string GetScaleValue(IScale scale, IRatDocument document);
    }
}
