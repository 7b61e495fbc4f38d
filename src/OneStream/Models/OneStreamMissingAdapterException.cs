/*
 * Exception for a named adapter that cannot be found. The ByAdapterName factory builds the message
 * and records the name, which the plain constructor leaves null.
 */
using System;

namespace OneStream.Models
{
    internal sealed class OneStreamMissingAdapterException : Exception
    {
        public static OneStreamMissingAdapterException ByAdapterName(string adapterName)
        {
            return new OneStreamMissingAdapterException($"Missing adapter {adapterName}") {AdapterName = adapterName,};
        }

        public OneStreamMissingAdapterException(string message) : base(message)
        {
        }

        public string AdapterName { get; private set; }
    }
}
