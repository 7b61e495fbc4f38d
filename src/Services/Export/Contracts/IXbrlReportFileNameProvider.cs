/*
 * Supplies report file names, either for a given taxonomy authority or the CIPC-based one.
 */
using Data;

namespace Services.Export.Contracts;

public interface IXbrlReportFileNameProvider
{
   string GetFileName(TaxonomySelectorItem authority);

   string GetCipcBasedFileName();
}
