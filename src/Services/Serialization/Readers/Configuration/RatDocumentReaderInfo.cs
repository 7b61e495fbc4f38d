/*
 * An immutable pairing of a reader name with the document version range it serves. The
 * single-version constructor turns the version into a range and runs the same checks as the range
 * constructor.
 */
using EnsureThat;
using Services.Serialization.Contracts;

namespace Services.Serialization.Readers.Configuration
{
  internal sealed class RatDocumentReaderInfo
  {
    public RatDocumentReaderInfo(string reader, RatDocumentVersionRange versionRange)
    {
      Ensure.That(reader, nameof(reader)).IsNotNullOrWhiteSpace();
      Ensure.That(versionRange, nameof(versionRange)).IsNotNull();

      Reader = reader;
      VersionRange = versionRange;
    }

    /// <summary>
    /// Both constructors end in the same validated state, so VersionRange is never null.
    /// </summary>
    public RatDocumentReaderInfo(string reader, RatDocumentVersion version)
        : this(reader, RatDocumentVersionRange.FromVersion(version))
    {
    }

    public string Reader { get; }

    public RatDocumentVersionRange VersionRange { get; }
  }
}
