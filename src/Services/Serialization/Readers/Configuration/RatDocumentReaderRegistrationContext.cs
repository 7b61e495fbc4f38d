/*
 * A fluent helper for registering readers on one element. Each RegisterReader call appends an
 * entry to a collection owned by the caller and returns the same context, so calls can be chained.
 * The order of the calls becomes lookup precedence.
 */
using System.Collections.Generic;
using EnsureThat;
using Services.Serialization.Contracts;

namespace Services.Serialization.Readers.Configuration
{
  internal sealed class RatDocumentReaderRegistrationContext
  {
    private readonly ICollection<RatDocumentReaderInfo> _readerInfos;

    public RatDocumentReaderRegistrationContext(ICollection<RatDocumentReaderInfo> readerInfos)
    {
      Ensure.That(readerInfos, nameof(readerInfos)).IsNotNull();

      // The reference is kept rather than copied, because added entries must appear in the
      // caller's collection.
      _readerInfos = readerInfos;
    }

    public RatDocumentReaderRegistrationContext RegisterReader(
        string reader,
        RatDocumentVersionRange versionRange)
    {
      Ensure.That(reader, nameof(reader)).IsNotNullOrWhiteSpace();
      Ensure.That(versionRange, nameof(versionRange)).IsNotNull();

      _readerInfos.Add(new RatDocumentReaderInfo(reader, versionRange));

      return this;
    }

    /// <summary>
    /// There is no null check on the version here. RatDocumentReaderInfo turns it into a range and
    /// checks that.
    /// </summary>
    public RatDocumentReaderRegistrationContext RegisterReader(
        string reader,
        RatDocumentVersion version)
    {
      Ensure.That(reader, nameof(reader)).IsNotNullOrWhiteSpace();

      _readerInfos.Add(new RatDocumentReaderInfo(reader, version));

      return this;
    }
  }
}
