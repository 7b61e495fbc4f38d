using System;
using System.IO;

namespace Services.Interfaces
{
    /// <summary>
    /// Loads XML resources that are located relative to an assembly.
    /// </summary>
    public interface IXmlLoader
    {
        /// <summary>
        /// Acts on a file stream
        /// </summary>
        /// <param name="assemblyPath">Location of the assembly containing the relative resource</param>
        /// <param name="filePath">Relative path to the file resource loaded as a stream</param>
        /// <param name="func">Function to perform on the file</param>
        T ProcessStream<T>(string assemblyPath, string filePath, Func<Stream, T> func);
    }
}
