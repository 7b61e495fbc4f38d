/*
 * Immutable pairing of a file name with its folder. Both must be non-blank when constructed, and
 * two instances are equal when both strings match exactly (ordinal, case-sensitive).
 */
using System;
using EnsureThat;

namespace RecentDocuments.Models
{
    internal sealed class RecentDocument : IEquatable<RecentDocument>
    {
        public RecentDocument(
            string fileName,
            string location)
        {
            Ensure.That(fileName, nameof(fileName)).IsNotNullOrWhiteSpace();
            Ensure.That(location, nameof(location)).IsNotNullOrWhiteSpace();

            FileName = fileName;
            Location = location;
        }

        public string FileName { get; }

        public string Location { get; }

        public bool Equals(RecentDocument other) 
            => other != null && FileName == other.FileName && Location == other.Location;
    }
}
