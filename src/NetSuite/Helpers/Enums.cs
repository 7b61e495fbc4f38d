/*
 * Groups the connection states and dimension kinds used by the NetSuite code as enums nested in
 * one class, which other files import with using static.
 */
namespace NetSuite.Helpers
{
    public class Enums
    {
        public enum NetSuiteConnectionState
        {
            ConnectionClosed,
            ConnectionOpen,
            ApplicationOpen
        }

        public enum NetSuiteDimensionType
        {
            Account,
            Classification,
            CustomSegment,
            Department,
            Entity,
            Location
        }

        /// <summary>
        /// Lists the dimensions without Account, so its numeric values differ from
        /// NetSuiteDimensionType: Classification is 0 here but 1 there.
        /// </summary>
        public enum NetSuiteMappingDimensionType
        {
            Classification,
            CustomSegment,
            Department,
            Entity,
            Location
        }
    }
}
