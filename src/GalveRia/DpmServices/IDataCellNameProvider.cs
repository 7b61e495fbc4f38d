/*
 * Turns a data cell's row (y) and column (x) index into its name.
 */
namespace GalveRia.DpmServices;

public interface IDataCellNameProvider
{
    string GetName(int yIndex, int xIndex);
}
