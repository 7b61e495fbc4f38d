/*
 * Carries the text and flags produced when tag data is split, plus the document positions that the
 * text covers. From these it derives an upper-case check on the text and a range length from the
 * positions.
 */
using DevExpress.XtraRichEdit.API.Native;
using SuccincT.Options;
using System;
using System.Linq;

namespace Data
{
    using Common.Extensions;

    public class SplitTagDataTextResult : IDisposable
    {
        private bool _isDisposed;

        /// <summary>
        /// Uses RawText when present, else Text. The result is true only when there is at least one
        /// letter and every letter is upper case, so "ABC 123" is true while "123" and "AbC" are
        /// false.
        /// </summary>
        public bool IsUpperCaseText
        {
            get
            {
                var text = RawText.OrValue(Text);
                if (string.IsNullOrWhiteSpace(text))
                {
                    return false;
                }

                var letters = text.Where(Char.IsLetter).ToList();
                return letters.Any() && letters.All(Char.IsUpper);
            }
        }

        public bool RequiresInsertion { get; set; }

        public bool ShouldClearAssociatedCell { get; set; }

        public bool IsShortDateFormat { get; set; }

        public string Text { get; set; } = string.Empty;

        public Option<string> RawText { get; set; } = Option<string>.None();

        public bool RequiresTagging { get; set; } = true;

        public DocumentPosition StartPosition { get; set; }

        public DocumentPosition EndPosition { get; set; }

        /// <summary>
        /// The difference between the ToInt values of the two positions.
        /// </summary>
        public int TaggingRangeLength => EndPosition.ToInt() - StartPosition.ToInt();

        public bool DoesContainFieldInRange { get; set; }

        #region Implementation of IDisposable

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            GC.SuppressFinalize(this);
            _isDisposed = true;
        }

        #endregion Implementation of IDisposable
    }
}
