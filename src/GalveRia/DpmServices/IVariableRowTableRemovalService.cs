/*
 * Deletes the variable rows of a given table editor in one call.
 */
using Data.Interfaces;

namespace GalveRia.DpmServices;

public interface IVariableRowTableRemovalService
{
    void DeleteAllVariableRows(ITableEditor table);
}
