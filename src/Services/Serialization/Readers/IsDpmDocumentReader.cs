/*
 * Rejects a document flagged true by throwing InvalidOperationException. False leaves the document
 * unchanged, and any other text makes bool.Parse throw.
 */
using Data;
using Services.Serialization.Properties;

using System;

namespace Services.Serialization.Readers
{
    internal sealed class IsDpmDocumentReader : RatDocumentStringReaderBase
    {
        protected override void OnSuccess(string parsedValue, IRatDocument document)
        {
            if (bool.Parse(parsedValue))
            {
                throw new InvalidOperationException(Resources.UnsupportedGalveRiaDocumentFormatMessage);
            }
        }
    }
}
