/*
 * Internal contract that turns one row's validation data into a message string.
 */
using Data;

namespace GalveRia.DpmServices;

internal interface ITablesImportRowValidationDataFormatter
{
    string GetMessage(TablesImportRowValidationData data);
}
