namespace Data
{
    /// <summary>
    /// An item of the report variables tree: a report variable or a group of them.
    /// </summary>
    public interface IReportVariableHierarchyItem
    {
    }
}
