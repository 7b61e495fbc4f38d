namespace Data
{
    /// <summary>
    /// The type of operation we are performing when asking the user whether the link should be broken or not
    /// </summary>
    public enum RefreshLinksOperation : byte
    {
        /// <summary>
        /// This operation happens when the connection adapter has been changed 
        /// </summary>
        DocumentSegments,

        /// <summary>
        /// This operation happens when expression on the custom secondary tag analysis has changed. We represent it as a data connection tag config update
        /// </summary>
        CustomSecondaryTags,

        /// <summary>
        /// This operation happens when expression on the data adaptor configuration has changed.
        /// </summary>
        DataAdaptorValues,

        /// <summary>
        /// This operation happens when expression on the data connection configuration has changed.
        /// </summary>
        DataConnections,

        /// <summary>
        /// This operation happens when mapping's parameters has changed.
        /// </summary>
        Mappings,

        /// <summary>
        /// This happens when some or all of a custom validation rule's entry identifiers were edited by
        /// deleting the corresponding data tags or re-pointing them
        /// </summary>
        CustomValidationRules,

        /// <summary>
        /// This operation happens when some or all of a variable row's customizations were edited by acting on some or all of its rows
        /// The behaviour is basically the same as when acting on a data accretion with data points, including that adding and deleting data
        /// points are treated as destructive operations that break the links on the variable rows table
        /// </summary>
        VariableRowTemplates
    }
}
