namespace OneStream.Services
{
    /// <summary>
    /// The class that contains all the request types supported by the REST API implementation.
    /// All request types should derive from RequestBase.
    /// </summary>
    public static class RestApi
    {
        /// <summary>
        /// All request types should derive from this class.
        /// Derives the type name of the derived class and uses that as the endpoint name for the request.
        /// eg, Dashboard.GetDashboardQuery will map to Dashboard/GetDashboardQuery via reflection.
        /// </summary>
        public abstract class RequestBase
        {
            /// <summary>
            /// Constructs a RequestBase. Should always be called from the ctor of a derived class.
            /// </summary>
            protected RequestBase()
            {
                // The FullName of a nested type uses '+'; for
                // RestApi+Authentication+LogonAndReturnCookie the name becomes
                // "Authentication/LogonAndReturnCookie".
                Name = GetType().FullName
                    .Substring(typeof(RestApi).FullName.Length + 1)
                    .Replace('+', '/');
            }

            /// <summary>
            /// Gets the request's name. The name is the fully-qualified name of the request
            /// without the RestApi namespace and any '+' in a nested class is converted to a '/'.
            /// Eg, OneStream.Services.RestApi.DataProvider.GetDataBuffer will have the name DataProvider/GetDataBuffer.
            /// </summary>
            public string Name { get; }

            public string BaseWebServerUrl { get; set; }

            public string ApplicationName { get; set; }

            /// <summary>
            /// Gets the json representation of the request.
            /// </summary>
            public abstract object Json { get; }
        }

        public static class Authentication
        {
            public sealed class LogonAndReturnCookie : RequestBase
            {
                /// <summary>
                /// Only these two values are sent in the logon request body.
                /// </summary>
                public override object Json => new {BaseWebServerUrl, ApplicationName};
            }
        }

        public static class DataProvider
        {
            public sealed class GetAdoDataSetForAdapter : RequestBase
            {
                private readonly string _vars;

                public GetAdoDataSetForAdapter(string adapterName, string vars)
                {
                    AdapterName = adapterName;
                    _vars = vars;
                }

                /// <summary>
                /// Substitution variables travel in the "WithEqualsAndCommas" field; the
                /// comma-pairs field is always sent empty.
                /// </summary>
                public override object Json => new
                {
                    BaseWebServerUrl,
                    ApplicationName,
                    CustomSubstVarsAsCommaSeparatedPairs = string.Empty,
                    DataAdapterName = AdapterName,
                    TargetTableName = "ResultsTable",
                    CustomSubstVarsWithEqualsAndCommas = _vars
                };

                public string AdapterName { get; }
            }

            public sealed class GetAdoDataSetForSqlCommand : RequestBase
            {
                private readonly string _sql;
                private readonly string _database;

                public GetAdoDataSetForSqlCommand(string sql, string database)
                {
                    _sql = sql;
                    _database = database;
                }

                /// <summary>
                /// User name and domain are always sent empty, and the result table name is fixed.
                /// </summary>
                public override object Json => new
                {
                    BaseWebServerUrl,
                    ApplicationName,
                    SQL = _sql,
                    ResultDataTableName = "ResultDataTableName",
                    DatabaseName = _database,
                    UserName = string.Empty,
                    UserNTDomain = string.Empty
                };
            }
        }
    }
}
