using System;

namespace Services.CalculationAdaptor
{
    /// <summary>
    /// The outcome of one calculation anchor's update; flags, so that callers can combine the
    /// outcomes of several anchors into one overall status.
    /// </summary>
    [Flags]
    public enum CalculationAdaptorStatus
    {
        Undefined = 0,
        Calculated = 1,
        CalculationNotSuccessful = 2,
        InvalidRule = 4
    }
}
