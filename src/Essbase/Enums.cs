/*
 * Groups enumerations for connection state and status, member display mode, and multidimensional
 * query errors, nested in one class.
 */
using System.ComponentModel;


namespace Essbase
{
    // ReSharper disable once InconsistentNaming
    public class Enums
    {
        public enum EssbaseConnectionState
        {
            ConnectionClosed,
            ConnectionOpen
        }

        public enum EssbaseConnectionStatus
        {
            Pass,
            Fail,
            FingerPrintMismatchOnly,
        }

        public enum EssbaseMemberSelectorControlDisplayItemsTypeEnum
        {
            [Description("Show Name")]
            ShowName,

            [Description("Show Name and Alias")]
            ShowNameAndAlias,
        }

        /// <summary>
        /// UnknownMember and SessionTerminated take their values from the ADOMD error codes, so a
        /// numeric code maps straight to a member; NotSet is 0.
        /// </summary>
        public enum EssbaseAdomdError
        {
            NotSet,

            [Description("Could not retrieve appropriate metadata. Make sure you specify a valid cube and a valid database in the connection string, and a valid dimension name in the stored procedure (Unknown member.)")]
            UnknownMember = 1260046, // ADOMD error: 1260046
            
            /// <summary>
            /// FormulaError, declared after this member without a value, becomes 1051022, one more
            /// than SessionTerminated.
            /// </summary>
            [Description("Connection was lost, please reestablish connection after pressing OK button (session terminated unexpectedly.)")]
            SessionTerminated = 1051021, // ADOMD error: 1051021

            // Other versions' files use it (the cell reader retries without the member it names).
            [Description("A formula of a member used in the query failed.")]
            FormulaError,
        }
    }
}
