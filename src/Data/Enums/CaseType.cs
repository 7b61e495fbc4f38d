using System.ComponentModel;

namespace Data.Enums
{
    /// <summary>
    /// An enum to represent a case type
    /// </summary>
    public enum CaseType
    {
        /// <summary>
        /// Do not change the contenets case
        /// </summary>
        [Description("Do not change")]
        DoNotChange,

        /// <summary>
        /// Sentence the case
        /// </summary>
        [Description("Sentence case.")]
        SentenceCase,

        /// <summary>
        /// Set to upper case
        /// </summary>
        [Description("UPPERCASE")]
        UpperCase,

        /// <summary>
        /// Set to lowercase
        /// </summary>
        [Description("lowercase")]
        LowerCase,

        /// <summary>
        /// Capitlise the starting letter of each word
        /// </summary>
        [Description("Capitalise Each Word")]
        CapitaliseEachWord
    }
}
