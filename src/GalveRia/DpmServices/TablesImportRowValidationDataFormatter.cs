/*
 * Turns a row validation record into one message line: a SQL dimension record fills its own
 * resource format with only the cell reference and then gets a space and the validation message
 * appended, while any other record passes both the cell reference and the message into the general
 * format.
 */
using Data;
using Common;

namespace GalveRia.DpmServices
{
    internal sealed class TablesImportRowValidationDataFormatter : ITablesImportRowValidationDataFormatter
    {
        public string GetMessage(TablesImportRowValidationData data)
        {
            if (data is TablesImportRowSqlDimensionValidationData)
            {
                return string.Format(
                    Properties.Resources.TablesImportRowSqlDimensionValidationDataToMessageItemString, 
                    data.CellReference)
                    + " " + data.ValidationMessage;
            }

            return string.Format(
                    Properties.Resources.TableImportRowValidationDataToMessageItemString, 
                    data.CellReference, 
                    data.ValidationMessage);
        }
    }
}
