namespace HFM.HFMLogIn {
    /// <summary>
    /// Holds connection details.
    /// </summary>
    public class ConnectionDetails {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionDetails" /> class.
        /// </summary>
        /// <param name="name">The name of the connection.</param>
        /// <param name="url">The URL of the connection.</param>
        /// <param name="cluster">The cluster of an application.</param>
        /// <param name="application">The application.</param>
        public ConnectionDetails(string name, string url, string cluster, string application) {
            // All values are stored as given; null or blank strings are accepted and only
            // IsApplicationDefined looks at them.
            this.Name = name;
            this.Url = url;
            this.Cluster = cluster;
            this.Application = application;
        }

        /// <summary>
        /// Gets the name of the connection.
        /// </summary>
        /// <value>The name of the connection.</value>
        public string Name { get; }

        /// <summary>
        /// Gets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public string Url { get; }

        /// <summary>
        /// Gets the cluster.
        /// </summary>
        /// <value>The cluster.</value>
        public string Cluster { get; }

        /// <summary>
        /// Gets the application.
        /// </summary>
        /// <value>The application.</value>
        public string Application { get; }

        /// <summary>
        /// Gets a value indicating whether a specific application is defined in this connection.
        /// </summary>
        /// <value><c>true</c> if both a cluster and an application is defined; otherwise, <c>false</c>.</value>
        public bool IsApplicationDefined => !string.IsNullOrWhiteSpace(Cluster) && !string.IsNullOrWhiteSpace(Application);
    }
}
