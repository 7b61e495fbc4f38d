using Data;
using Services.Contracts;
using System.IO;

namespace Services
{
    /// <summary>
    /// The suggested file name service logic
    /// </summary>
    internal sealed class SuggestedFileNameService : ISuggestedFileNameService
    {
        /// <summary>
        /// The get default file name
        /// </summary>
        /// <param name="document">The document</param>
        /// <returns>The <see cref="string"/></returns>
        public string GetDefaultFileName(IRatDocument document)
        {
            // Unsaved documents have no file path yet, so the title stands in as the name.
            if (!document.IsSaved)
            {
                return document.Title;
            }
            else
            {
                // Path.GetFileNameWithoutExtension drops both the directory and the last
                // extension, so "C:\Reports\Q1.final.rat" becomes "Q1.final". A null FilePath
                // gives null.
                return Path.GetFileNameWithoutExtension(document.FilePath);
            }
        }

        /// <summary>
        /// The get file path or default file name
        /// </summary>
        /// <param name="document">The document</param>
        /// <returns>The <see cref="string"/></returns>
        public string GetFilePathOrDefaultFileName(IRatDocument document)
        {
            if(!document.IsSaved)
            {
                return document.Title;
            }

            // Unlike GetDefaultFileName, a saved document gets its full path back, extension
            // included, not just the bare name.
            return document.FilePath;
        }
    }
}
