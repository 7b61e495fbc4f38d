using System;
using System.Linq;
using System.Text;

namespace Common.Encryption
{
    /// <summary>
    /// Bytes that are encrypted or decrypted, readable and writable as text (in Encoding), Base64
    /// or hex. Encoding is UTF-16 unless set, as the readers that decrypt text expect.
    /// </summary>
    public sealed class Data
    {
        private byte[] _bytes = new byte[0];

        public Data()
        {
            Encoding = Encoding.Unicode;
        }

        public Data(string text)
            : this(text, Encoding.Unicode)
        {
        }

        public Data(string text, Encoding encoding)
        {
            Encoding = encoding;
            _bytes = encoding.GetBytes(text ?? string.Empty);
        }

        internal Data(byte[] bytes)
            : this()
        {
            _bytes = bytes;
        }

        public Encoding Encoding { get; set; }

        internal byte[] Bytes => _bytes;

        public string Text => Encoding.GetString(_bytes);

        /// <summary>
        /// Reads Base64 with or without its trailing '=' padding.
        /// </summary>
        public string Base64
        {
            get { return Convert.ToBase64String(_bytes); }
            set
            {
                var text = (value ?? string.Empty).Trim();
                _bytes = Convert.FromBase64String(text.PadRight(text.Length + (4 - text.Length % 4) % 4, '='));
            }
        }

        public string Hex
        {
            get { return string.Concat(_bytes.Select(b => b.ToString("X2"))); }
            set
            {
                var text = (value ?? string.Empty).Trim();
                _bytes = Enumerable.Range(0, text.Length / 2).Select(i => Convert.ToByte(text.Substring(i * 2, 2), 16)).ToArray();
            }
        }
    }
}
