/*
 * Does the same for a plain folder, opening filePath under assemblyPath read-only and closing it
 * after func returns.
 */
using System.IO;

namespace Services
{
    using Services.Interfaces;
    using System;

    internal sealed class XmlLoaderFromFolder : IXmlLoader
    {
        public T ProcessStream<T>(string assemblyPath, string filePath, Func<Stream, T> func)
        {
            // If filePath is rooted, Path.Combine drops assemblyPath.
            using (FileStream stream = File.Open(Path.Combine(assemblyPath, filePath), FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return func.Invoke(stream);
            }
        }
    }
}
