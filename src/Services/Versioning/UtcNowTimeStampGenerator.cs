/*
 * Produces time stamps from the current UTC time, independent of the local time zone.
 */
using System;
using Services.Contracts.Versioning;

namespace Services.Versioning
{
  internal sealed class UtcNowTimeStampGenerator : ITimeStampGenerator
  {
    public DateTime GenerateTimeStamp()
    {
      return DateTime.UtcNow;
    }
  }
}
