/*
 * Asynchronously updates the import templates of a set of tables through an Excel data connection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Excel;

using Data.Interfaces;

namespace GalveRia.DpmServices;

public interface IUpdateImportTemplateService
{
    Task UpdateAsync(IReadOnlyCollection<ITableEditor> tables, ExcelDataConnection connection);
}
