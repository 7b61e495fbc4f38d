namespace Data
{
    /// <summary>
    /// Where a cell code comes from: RC codes are the rc-code labels of a table, shown with their
    /// axis letter; EBA codes are shown as they are.
    /// </summary>
    public enum CellCodeSchema
    {
        None,
        RC,
        EBA
    }
}
