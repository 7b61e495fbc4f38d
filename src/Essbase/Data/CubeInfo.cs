/*
 * Holds an Essbase application name and database name as a pair. The pair is built either directly
 * or by parsing one "application.database" string, and ToString writes it back in that same dotted
 * form.
 */
using System;
using System.Text.RegularExpressions;
using EnsureThat;

namespace Essbase.Data
{
    internal class CubeInfo
    {
        private const string ApplicationGroupName = "Application";
        private const string DatabaseGroupName = "Database";

        public CubeInfo(string application, string database)
        {
            Ensure.That(application, nameof(application)).IsNotNullOrWhiteSpace();
            Ensure.That(database, nameof(database)).IsNotNullOrWhiteSpace();

            Application = application;
            Database = database;
        }

        public string Application { get; }

        public string Database { get; }

        public override string ToString() => Application + "." + Database;

        /// <summary>
        /// The regex splits the name at the first dot, so "Sample.Basic.X" gives application
        /// "Sample" and database "Basic.X". Input with no dot, or with nothing on one side of the
        /// dot, fails the match and throws InvalidOperationException.
        /// </summary>
        public static CubeInfo Parse(string fullCubeName)        {
            Ensure.That(fullCubeName, nameof(fullCubeName)).IsNotNullOrWhiteSpace();
            
            var match = CubeInfoRegex.Match(fullCubeName);

            if (!match.Success)
            {
                throw new InvalidOperationException($"{nameof(fullCubeName)} doesn't satisfy to cube info pattern.");
            }

            return new CubeInfo(match.Groups[ApplicationGroupName].Value, match.Groups[DatabaseGroupName].Value);
        }

        private static readonly Regex CubeInfoRegex =
            new Regex("^"
                      + $"(?<{ApplicationGroupName}>[^.]+)"
                      + @"\."
                      + $"(?<{DatabaseGroupName}>.+)"
                      + "$", RegexOptions.Compiled);
    }
}
