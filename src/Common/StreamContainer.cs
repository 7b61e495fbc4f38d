/*
 * Bundles a stream with the wrapper objects layered over it so that one Dispose releases them all.
 * The stream is disposed first, then the wrappers in reverse of the order passed, and each
 * wrapper's exception is swallowed so the rest still run. Example: (s, a, b) disposes s, then b,
 * then a.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Common.Extensions;

namespace Common
{
    public sealed class StreamContainer : IDisposable
    {
        private readonly IReadOnlyCollection<IDisposable> _streamWrappersStartingAtTop;

        public StreamContainer(Stream stream, params IDisposable[] streamWrappersStartingAtTop)
        {
            this.Stream = stream;
            _streamWrappersStartingAtTop = streamWrappersStartingAtTop.ToReadOnly();
        }

        public Stream Stream { get; }

        public void Dispose()
        {
            this.Stream.Dispose();

            foreach (IDisposable wrapper in _streamWrappersStartingAtTop.Reverse())
            {
                try
                {
                    wrapper.Dispose();
                }
                catch
                {
                }
            }
        }
    }
}
