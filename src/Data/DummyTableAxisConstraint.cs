using Common;
using EnsureThat;

namespace Data
{
    /// <summary>
    /// For use when we wish to create a stub of a table expression.
    /// </summary>
    public sealed class DummyTableAxisConstraint : TableAxisConstraint
    {

        #region Constructor

        /// <summary>
        /// Every text argument is the fixed class name and the flag is false, so instances differ
        /// only by axis.
        /// </summary>
        public DummyTableAxisConstraint(Axis axis) : base("DummyTableAxisConstraint", "DummyTableAxisConstraint", axis, false, "DummyTableAxisConstraint")
        {
            
        }

        #endregion // Constructor


    }
}
