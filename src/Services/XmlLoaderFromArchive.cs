/*
 * Reads a zip archive at assemblyPath read-only and hands the stream of its entry named filePath
 * to func, returning func's result. The archive closes once func returns, so func must finish
 * reading first.
 */
using System;
using System.IO;
using Services.Interfaces;

namespace Services
{
    using System.IO.Compression;

    internal sealed class XmlLoaderFromArchive : IXmlLoader
    {
        public T ProcessStream<T>(string assemblyPath, string filePath, Func<Stream, T> func)
        {
            using (var fileStream = File.Open(assemblyPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var archive = new ZipArchive(fileStream))
            {
                // GetEntry returns null for a missing or differently cased name, and Open then
                // fails.
                ZipArchiveEntry entry = archive.GetEntry(filePath);
                return func.Invoke(entry.Open());
            }
        }
    }
}
