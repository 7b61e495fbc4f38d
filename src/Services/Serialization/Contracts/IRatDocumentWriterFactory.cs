/*
 * Supplies a sequence of writers, each taking an XML writer and a document.
 */
using System.Collections.Generic;

namespace Services.Serialization.Contracts
{
    public interface IRatDocumentWriterFactory
    {
        IEnumerable<IRatDocumentWriter> GetWriters();
    }
}
