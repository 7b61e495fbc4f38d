namespace Data
{
    /// <summary>
    /// The axes of a table: X holds the columns, Y the rows and Z the sheets, which the cell codes
    /// also name as Column, Row and Sheet.
    /// </summary>
    public enum Axis
    {
        X,
        Y,
        Z,
        Column = X,
        Row = Y,
        Sheet = Z
    }
}
