/*
 * Declares mapping a report variable type to an icon source string.
 */
using Data;

namespace Services.ReportVariables.ValueProviders
{
    internal interface IIconSourceProvider
    {
        string GetIconSource(ReportVariableType reportVariableType);
    }
}
