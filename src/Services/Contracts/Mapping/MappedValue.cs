/*
 * Pairs a document-side source value with its mapped adaptor value; only the adaptor value can be
 * reassigned.
 */
namespace Services.Contracts.Mapping
{
    public sealed class MappedValue
    {
        public MappedValue(string documentValue, string adaptorValue)
        {
            this.DocumentValue = documentValue;
            this.AdaptorValue = adaptorValue;
        }

        public string DocumentValue { get; }
        public string AdaptorValue { get; set; }
    }
}
