/*
 * Wraps an ADOMD.NET command bound to a connection proxy's underlying connection. It runs the
 * query either to collect every cell value or only for its effect. Query execution goes through
 * the base class's HandleExceptions.
 */
using System.Collections.Generic;
using System.Linq;
using Essbase.Data.Interfaces;
using Microsoft.AnalysisServices.AdomdClient;
using EnsureThat;

namespace Essbase.Data.Adomd
{
    internal sealed class AdomdCommandProxy : AdomdProxyBase, IEssbaseCommand
    {
        private readonly AdomdCommand _instance;

        public AdomdCommandProxy(AdomdConnectionProxy connection, string query)
        {
            Ensure.That(connection, nameof(connection)).IsNotNull();
            Ensure.That(query, nameof(query)).IsNotNullOrWhiteSpace();

            _instance = new AdomdCommand(query, connection.Instance);
        }

        public void Dispose()
        {
            _instance.Dispose();
        }

        public object ReadValue()
        {
            // Returns the last field of the last row. This call sits outside HandleExceptions, so
            // an empty result makes Last throw InvalidOperationException unwrapped.
            return ReadValues().Last();
        }

        public IReadOnlyList<object> ReadValues()
        {
            return HandleExceptions(() =>
            {
                List<object> values = new List<object>();
                AdomdDataReader reader = _instance.ExecuteReader();
                while (reader.Read())
                {
                    // Fields of every row are appended to one list. For example, 2 rows of 3
                    // fields give 6 entries, and row boundaries are lost.
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        values.Add(reader.GetValue(i));
                    }
                }

                reader.Close();
                return values;
            });
        }

        public void Read()
        {
            HandleExceptions(() =>
            {
                // The XML result is closed unread, so only execution and its errors matter.
                _instance.ExecuteXmlReader().Close();
            });
        }
    }
}
