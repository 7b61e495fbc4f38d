using System.Collections.Generic;

using GalveRia.Data.Interfaces;
using GalveRia.DpmServices.Models;

using GalveRia.Sql.Models;


namespace GalveRia.DpmServices;

public interface ISqlVariableRowSourceResolver
{
    IReadOnlyCollection<(ITableEditor, IVariableRowSource)> Resolve(
        SqlDataConnection sqlConnection, IReadOnlyCollection<ITableEditor> tableGroup);
}
