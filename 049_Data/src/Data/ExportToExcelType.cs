namespace Data
{
    /// <summary>
    /// Report is pinned to zero; CreateImportTemplate follows as one.
    /// </summary>
    public enum ExportToExcelType : byte
    {
        Report = 0,
        CreateImportTemplate,
        // Other versions' files (032's tables document editor) name this member.
        VariableRowTable
    }
}
