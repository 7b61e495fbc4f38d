using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    /// <summary>
    /// Writes the bytes written to it as Base64 text, in the given encoding and led by its byte
    /// order mark, to the output stream, which it closes when disposed. Bytes that do not fill a
    /// group of three wait for the next write; the last ones are written on disposal, '='-padded
    /// unless the padding mode is None.
    /// </summary>
    public sealed class ToBase64Stream : Stream
    {
        private readonly Stream _output;
        private readonly Encoding _encoding;
        private readonly PaddingMode _padding;
        private readonly byte[] _pending = new byte[2];
        private int _pendingCount;

        public ToBase64Stream(Stream output, Encoding encoding, PaddingMode padding)
        {
            _output = output;
            _encoding = encoding;
            _padding = padding;

            var preamble = encoding.GetPreamble();
            _output.Write(preamble, 0, preamble.Length);
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public override void Write(byte[] buffer, int offset, int count)
        {
            var bytes = new byte[_pendingCount + count];
            Array.Copy(_pending, bytes, _pendingCount);
            Array.Copy(buffer, offset, bytes, _pendingCount, count);

            var whole = bytes.Length - bytes.Length % 3;
            WriteText(Convert.ToBase64String(bytes, 0, whole));

            _pendingCount = bytes.Length - whole;
            Array.Copy(bytes, whole, _pending, 0, _pendingCount);
        }

        public override void Flush() => _output.Flush();

        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                var last = Convert.ToBase64String(_pending, 0, _pendingCount);
                WriteText(_padding == PaddingMode.None ? last.TrimEnd('=') : last);
                _pendingCount = 0;
                _output.Dispose();
            }
            base.Dispose(disposing);
        }

        private void WriteText(string text)
        {
            var bytes = _encoding.GetBytes(text);
            _output.Write(bytes, 0, bytes.Length);
        }
    }
}
