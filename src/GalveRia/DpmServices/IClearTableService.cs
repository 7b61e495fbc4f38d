/*
 * Contract for clearing one table, with a flag that also deletes typed domain items left unused.
 */
using Data;
using Data.Interfaces;
using GalveRia.Interfaces;

namespace GalveRia.DpmServices;
#nullable enable
public interface IClearTableService
{
    void ClearTable(ITableEditor targetTable, bool shouldDeleteUnusedTypedDomainItems);
}
