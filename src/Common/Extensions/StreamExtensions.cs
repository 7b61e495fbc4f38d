/*
 * Rewinds to position zero and reads everything as text. Disposing the reader also disposes the
 * stream, so the stream cannot be used afterwards.
 */
namespace Common.Extensions
{
    using System.IO;

    public static class StreamExtensions
    {
        public static string ReadAllText(this Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
