/*
 * Builds a hyphen-separated XBRL archive name from reporting details, using only the first
 * character of several fields, and derives a file name by appending a six-character code cut from
 * that name.
 */
using System;

namespace Services.Export
{
  public class CustomXbrlFileNameProvider : Contracts.ICustomXbrlFileNameProvider
  {
    private const int EntryPointCodePosition = 25;
    private const int EntryPointCodeLength = 6;

    /// <summary>
    /// Each of reportingEntity, accountingVersion, finalVersion and subType must be non-empty, or
    /// indexing [0] throws; the month is always written as two digits.
    /// </summary>
    public string CreateCustomXbrlName(string reportingEntity, string id, DateTime reportDate,
      string taxonomyXbrlCustomName, string accountingVersion, string finalVersion, string subType)
    {
      return $"COFREP-{reportingEntity[0]}{id}" +
             $"-{reportDate.Year}-{reportDate:MM}" +
             "-" + taxonomyXbrlCustomName +
             "-" + GetLLCustomXbrlNamePart(taxonomyXbrlCustomName) +
             $"-{accountingVersion[0]}" +
             $"-{finalVersion[0]}" +
             $"-{subType[0]}";
    }

    public string GetCustomXbrlFileName(string archiveName, string extension)
    {
      // The archive name must be at least 31 characters long, or Substring throws
      // ArgumentOutOfRangeException.
      return $"{archiveName}-{archiveName.Substring(EntryPointCodePosition, EntryPointCodeLength)}{extension}";
    }

    private string GetLLCustomXbrlNamePart(string taxonomyXbrlCustomName)
    {
      // Ordinal, case-sensitive match: these four taxonomy names yield "01", every other name
      // yields "00".
      return taxonomyXbrlCustomName == "CSBPXX" ||
             taxonomyXbrlCustomName == "SSBPXX" ||
             taxonomyXbrlCustomName == "CSBPIM" ||
             taxonomyXbrlCustomName == "SSBPIM"
        ? "01"
        : "00";
    }
  }
}
