/*
 * Adds typed success and failure hooks for readers that turn one element into a value; unless a
 * subclass overrides it, a failed parse throws InvalidOperationException.
 */
using Data;
using System;

namespace Services.Serialization.Readers
{
    internal abstract class RatDocumentElementReaderBase<T> : RatDocumentReaderBase
    {
        protected abstract void OnSuccess(T parsedValue, IRatDocument document);

        protected virtual void OnFailure(IRatDocument document)
        {
            throw new InvalidOperationException("Cannot parse the element");
        }
    }
}
