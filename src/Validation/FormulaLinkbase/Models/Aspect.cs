namespace Validation.FormulaLinkbase.Models
{
    /// <summary>
    /// Aspect
    /// </summary>    
    [Modules.Interception.DoNotDelegate]
    internal enum Aspect : byte
    {
        /// <summary>
        /// The concept aspect
        /// </summary>
        Concept = 0,

        /// <summary>
        /// The enitty identifier aspect
        /// </summary>
        EntityIdentifier = 1,

        /// <summary>
        /// The period aspect
        /// </summary>
        Period = 2,

        /// <summary>
        /// The unit aspect
        /// </summary>
        Unit = 3
    }
}
