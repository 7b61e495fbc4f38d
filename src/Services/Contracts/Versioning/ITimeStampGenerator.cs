/*
 * Defines a single-method contract through which callers obtain a DateTime timestamp.
 */
using System;

namespace Services.Contracts.Versioning
{
    public interface ITimeStampGenerator
    {
        DateTime GenerateTimeStamp();
    }
}
