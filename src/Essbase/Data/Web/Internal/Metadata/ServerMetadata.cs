/*
 * Maps application names to ApplicationMetadata for one server. AddApplication creates an empty
 * entry, registers it and returns it for filling with cubes. ApplicationNames lists the keys
 * passed through Order.
 */
using System.Collections.Generic;
using Common.Extensions;
using EnsureThat;

namespace Essbase.Data.Web.Internal.Metadata
{
    internal sealed class ServerMetadata
    {
        private readonly IDictionary<string, ApplicationMetadata> _applications =
            new Dictionary<string, ApplicationMetadata>();

        public ApplicationMetadata this[string applicationName]
        {
            get
            {
                // Only null is rejected here, although AddApplication never stores an empty or
                // whitespace name.
                Ensure.That(applicationName, nameof(applicationName)).IsNotNull();
                return _applications.TryGetValue(applicationName);
            }
        }

        public IReadOnlyCollection<string> ApplicationNames => _applications.Keys.Order().ToReadOnly();

        public ApplicationMetadata AddApplication(string applicationName)
        {
            Ensure.That(applicationName, nameof(applicationName)).IsNotNullOrWhiteSpace();
            ApplicationMetadata application = new ApplicationMetadata();
            // A duplicate application name makes Dictionary.Add throw ArgumentException.
            _applications.Add(applicationName, application);
            return application;
        }
    }
}
