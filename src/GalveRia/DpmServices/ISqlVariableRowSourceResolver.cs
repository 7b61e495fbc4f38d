/*
 * Pairs tables from a group with variable row sources resolved through one SQL data connection,
 * and returns them as table-source tuples.
 */
using System.Collections.Generic;

using Data.Interfaces;
using GalveRia.DpmServices.Models;

using Sql.Models;


namespace GalveRia.DpmServices;

public interface ISqlVariableRowSourceResolver
{
    IReadOnlyCollection<(ITableEditor table, IVariableRowSource source)> Resolve(
        SqlDataConnection sqlConnection, IReadOnlyCollection<ITableEditor> tableGroup);
}
