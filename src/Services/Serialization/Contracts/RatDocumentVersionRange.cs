/*
 * Describes an inclusive span of document versions and tests whether a version falls inside it.
 */
using System;
using System.Linq;
using EnsureThat;

namespace Services.Serialization.Contracts
{
    public class RatDocumentVersionRange
    {
        public static readonly RatDocumentVersionRange AllVersions = new RatDocumentVersionRange();

        public static RatDocumentVersionRange FromVersion(RatDocumentVersion version)
        {
            return new RatDocumentVersionRange(version, version);
        }

        /// <summary>
        /// Reads the enum's declared values at runtime. With LegacyRa = 0 and V1 = 2 the range is
        /// 0..2, and it widens when new members are added.
        /// </summary>
        private RatDocumentVersionRange()
        {
            From = Enum.GetValues(typeof(RatDocumentVersion)).Cast<RatDocumentVersion>().Min();
            To = Enum.GetValues(typeof(RatDocumentVersion)).Cast<RatDocumentVersion>().Max();
        }

        public RatDocumentVersionRange(RatDocumentVersion from, RatDocumentVersion to)
        {
            From = from;
            To = to;
        }

        public RatDocumentVersion From { get; }
        public RatDocumentVersion To { get; }

        public bool Includes(RatDocumentVersion documentVersion)
        {
            // Both ends are inclusive: a range of Ra to V1 includes Ra and V1 but not LegacyRa. A
            // range whose From is greater than its To includes nothing.
            return documentVersion >= From && documentVersion <= To;
        }
    }
}
