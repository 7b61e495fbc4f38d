/*
 * Creates Excel connections, either new or converted from a generic data connection.
 */
namespace Excel
{
    using DataAdaptors.Common.Contracts;

    public interface IExcelDataConnectionFactory
    {
        ExcelDataConnection FromGenericConnection(IGenericDataConnection genericDataConnection);

        ExcelDataConnection Create();
    }
}
