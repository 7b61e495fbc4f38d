/*
 * Captures a destination bookmark's name and start index, with a length equal to the sum of the
 * destination and source bookmark ranges, for reading through deconstruction.
 */
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using System;


namespace DocumentSegments.Services.Models
{
  internal sealed class BookmarkContext
  {
    public BookmarkContext(Bookmark destBookmark, Bookmark sourceBookmark)
    {
      Ensure.That(destBookmark, nameof(destBookmark)).IsNotNull();
      Ensure.That(sourceBookmark, nameof(sourceBookmark)).IsNotNull();

      Name = destBookmark.Name;
// ReSharper disable once PossibleNullReferenceException
      StartPositionIndex = destBookmark.Range.Start.ToInt();
      // For example, a destination at 10 with length 5 and a source with length 3 give start 10
      // and length 8; the source's start is not used.
      Length = destBookmark.Range.Length + sourceBookmark.Range.Length;
    }

    public String Name { get; }
    public Int32 StartPositionIndex { get; }
    public Int32 Length             { get; }

    public void Deconstruct(out string name, out int startPositionIndex, out int length)
    {
      name  = Name;
      startPositionIndex = StartPositionIndex;
      length = Length;
    }
  }
}
