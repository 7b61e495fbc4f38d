namespace ValidationRules.Models.Filters.BaseFilters
{
    /// <summary>
    /// Interface to represent filters that make use of one or more variables in a list format which varies by filter type.
    /// </summary>
    public interface IVariableFilter
    {
        /// <summary>
        /// The format of the returned list depends on the filter type, so callers must not assume
        /// one format.
        /// </summary>
        string GetVariablesListString();
    }

    /// <summary>
    /// Interface to represent filters that make use of an expression and one or more variables in a list format which varies by filter type.
    /// </summary>
    public interface IVariableWithExpressionFilter : IVariableFilter
    {
        string Expression { get; set; }

        string ReferencedVariablesListString { get; set; }
    }
}
