namespace Data.Extensions
{
    public static class GenericDataObjectExtensions
    {
        /// <summary>
        /// Fixed format (DPM) values are compared and reported without surrounding white space;
        /// other documents keep the value as it is.
        /// </summary>
        public static string GetTrimmedValueIfFixedFormat(this IGenericDataObject dataObject, bool isFixedFormatDocument)
        {
            return isFixedFormatDocument ? dataObject.Value?.Trim() : dataObject.Value;
        }
    }
}
