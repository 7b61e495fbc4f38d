namespace Controls.TableEditor.Interfaces
{
    /// <summary>
    /// Provides the ability to retrieve the name of a typed dimension
    /// </summary>
    public interface ITypedDimensionNameService
    {
        /// <summary>
        /// Retrieves the name of a member for a given typed dimension
        /// </summary>
        /// <param name="typedDimensionId">The ID of the member to be retrieved</param>
        /// <returns>The name of the provided typed dimension member</returns>
        string GetTypedDimensionName(string typedDimensionId);
    }
}
