/*
 * Holds the outcome of locating a tag: a validity flag, the containing block object and the tag's
 * bookmark. The public constructor rejects a null container or bookmark. The private constructor
 * exists only for FailResult, whose properties are false and null.
 */
using DevExpress.XtraRichEdit.Model;
using EnsureThat;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal sealed class ValidationLocationResult
    {
        /// <summary>
        /// Used only to build FailResult, leaving every property at its default.
        /// </summary>
        private ValidationLocationResult() { }

        public ValidationLocationResult(bool isValid, object blockContainer, Bookmark tagBookmark)
        {
            Ensure.That(blockContainer, nameof(blockContainer)).IsNotNull();
            Ensure.That(tagBookmark, nameof(tagBookmark)).IsNotNull();
            IsValid = isValid;
            BlockContainer = blockContainer;
            TagBookmark = tagBookmark;
        }

        /// <summary>
        /// Shared failure value: IsValid is false, and BlockContainer and TagBookmark are null.
        /// </summary>
        public static ValidationLocationResult FailResult = new ValidationLocationResult(); //Default constructor yields a containing block of null, which indicates failure;
        public bool IsValid { get; }
        /// <summary>
        /// Typed as object, so callers must cast to the concrete container they expect.
        /// </summary>
        public object BlockContainer { get; }
        public Bookmark TagBookmark { get; }
    }
}
