using System.Collections.Generic;
using Data.Enums;

namespace Data
{
    /// <summary>
    /// Provides all the details for Connection Provider plugins.
    /// <para>A Connection Provider plugin is a plugin imported into RA Author and dynamically loaded.</para>
    /// </summary>
    /// <remarks>
    ///  Used when setting up the  DA manager within the Shell bootstrapper
    /// </remarks>
    public class ConnectionProviderInfo
    { 
        /// <summary>
        /// Gets or sets the icon that appears in the Tags tab for the DA.
        /// </summary>
        /// <remarks>
        /// Required.
        /// </remarks>
        public string Icon { get; set; }

        /// <summary>
        /// Gets or sets the fullname of the DA.
        /// </summary>
        /// <remarks>
        /// Required.
        /// <para>This required field is used in all UserInterfaces as the reference to particular DA.</para>
        /// <para>NB Every ConnectionProvider plugin must have a unique TypeName.</para>
        /// <para>Used as the Key for the ConnectionProvider plugin in the DynamicDataAdaptorManager class.</para>
        /// </remarks>
        public string TypeName { get; set; }

        /// <summary>
        /// Gets or sets the compiled XAML dictionary of the plugin (used when building XAML hierarchy tree).
        /// </summary>
        /// <remarks>
        /// Required.
        /// </remarks>
        public string UserInterfaceDictionaryUri { get; set; }

        /// <summary>
        /// Gets or sets the name of the editor for this DA.
        /// </summary>
        /// <remarks>
        /// Required.
        /// </remarks>
        public string EditorTypeName { get; set; }

        /// <summary>
        /// Gets or sets the ConnectionType of the Connection Provider 
        /// </summary>
        public string ConnectionType { get; set;}

        /// <summary>
        /// Gets or sets the prefix given to a column header
        /// </summary>
        public string MappingColumnHeaderPrefix { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this DA uses mapping spreadsheets
        /// </summary>
        public bool UseMappings { get; set; }

        /// <summary>
        /// Gets or sets the list of supported versions.
        /// </summary>
        public IReadOnlyCollection<string> SupportedVersions { get; set; }

        /// <summary>
        /// Returns a list that contains the ConnectionType of the DA with each supported version appended.
        /// </summary>
        /// <returns>Returns a fully populated list with supported connection types.</returns>
        public List<string> GetSupportedConnectionTypes()
        {
            // Yields one entry per supported version. An empty or null version gives the bare
            // adaptor type; otherwise the result is "type version", for example "Excel 2010".
            var connectionTypes = new List<string>();

            // Throws if SupportedVersions has not been set. The entries use AdaptorType, not
            // ConnectionType.
            foreach (var version in this.SupportedVersions)
            {
                if (string.IsNullOrEmpty(version))
                {
                    connectionTypes.Add(this.AdaptorType);
                }
                else
                {
                    connectionTypes.Add(string.Format("{0} {1}", this.AdaptorType, version));
                }
            }

            return connectionTypes;
        }

        /// <summary>
        /// Gets or sets the AdaptorType (Connection Type) of the DA.
        /// </summary>
        /// <value>
        /// The Connection Type of the DA
        /// </value>
        /// <remarks>
        /// Required.
        /// </remarks>
        public string AdaptorType { get; set; }

        /// <summary>
        /// Gets or sets the DisplayOrder (taken from the ConnectionProviderOrder enum)
        /// </summary>
        /// <remarks>
        /// Required.
        /// <para>Valid options for this field are defined in the ConnectionProviderOrder enum</para>
        /// </remarks>
        public ConnectionProviderOrder DisplayOrder {get;set;}
    }
}
