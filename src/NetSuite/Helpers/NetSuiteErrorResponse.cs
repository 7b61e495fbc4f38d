/*
 * Holds an error reply as a nested Error object with a code and a message.
 */
namespace NetSuite.Helpers
{
    sealed class NetSuiteErrorResponse
    {
        public NetSuiteError Error { get; set; }

        internal sealed class NetSuiteError
        {
            public string Code { get; set; }
            public string Message { get; set; }
        }
    }
}
