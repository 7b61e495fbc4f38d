/*
 * Stores a parsed string as the document's report language; when reading fails, the current
 * thread's UI culture name is stored instead.
 */
#region

using System.Threading;
using Data;

#endregion

namespace Services.Serialization.Readers
{
    #region

    #endregion

    internal sealed class ReportLanguageReader : RatDocumentStringReaderBase
    {
        protected override void OnSuccess(string parsedValue, IRatDocument document)
        {
            document.ReportLanguage = parsedValue;
        }

        protected override void OnFailure(IRatDocument document)
        {
            // The fallback uses the UI culture rather than CurrentCulture, and its ToString gives
            // the culture name, such as "en-US".
            document.ReportLanguage = Thread.CurrentThread.CurrentUICulture.ToString();
        }
    }
}
