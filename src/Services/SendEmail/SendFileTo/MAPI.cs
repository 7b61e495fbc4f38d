/*
 * Collects recipient addresses and attachment paths. SendMailPopup then marshals them into
 * unmanaged arrays of Simple MAPI descriptors and calls MAPISendMail with the logon-prompt and
 * dialog flags, so the mail client opens the message for the user to finish. The buffers are built
 * before the call and always freed in finally, including the strings marshalled inside each
 * element. The lists are never cleared, so a second send on the same instance repeats earlier
 * recipients and attachments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Services.SendEmail.SendFileTo
{
    /// <summary>
    /// Hands a message to the default mail client through Simple MAPI, so that the user can
    /// review and send it.
    /// </summary>
    public sealed class MAPI
    {
        /// <summary>
        /// Combined in SendMailPopup: allow a logon prompt, and show the compose dialog rather than
        /// sending without one.
        /// </summary>
        private const int MapiLogonUi = 0x00000001;
        private const int MapiDialog = 0x00000008;
        /// <summary>
        /// Recipient class for a To line.
        /// </summary>
        private const int MapiTo = 1;

        private readonly List<string> _recipients = new List<string>();
        private readonly List<string> _attachments = new List<string>();

        public void AddRecipientTo(string email)
        {
            _recipients.Add(email);
        }

        public void AddAttachment(string filePath)
        {
            _attachments.Add(filePath);
        }

        /// <summary>
        /// Returns the Simple MAPI result code; zero means the mail client took the message.
        /// </summary>
        public int SendMailPopup(string subject, string body)
        {
            var recipients = _recipients.Select(r => new MapiRecipDesc { recipClass = MapiTo, name = r }).ToArray();
            // Position -1 keeps the attachment out of the body text. Path is the full location and
            // name is only the file name shown to the user.
            var files = _attachments.Select(a => new MapiFileDesc { position = -1, path = a, name = Path.GetFileName(a) }).ToArray();
            var recipientsBuffer = ToUnmanagedArray(recipients);
            var filesBuffer = ToUnmanagedArray(files);

            try
            {
                var message = new MapiMessage
                {
                    subject = subject,
                    noteText = body,
                    recipCount = recipients.Length,
                    recips = recipientsBuffer,
                    fileCount = files.Length,
                    files = filesBuffer
                };

                // With zero session and window handles, MAPI logs on itself and the dialog has no
                // owner. MapiMessage is a class, so it is passed as a pointer to its fields.
                return MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MapiLogonUi | MapiDialog, 0);
            }
            finally
            {
                FreeUnmanagedArray<MapiRecipDesc>(recipientsBuffer, recipients.Length);
                FreeUnmanagedArray<MapiFileDesc>(filesBuffer, files.Length);
            }
        }

        private static IntPtr ToUnmanagedArray<T>(T[] items)
        {
            // An empty list yields a zero pointer, so the message carries a null array with count
            // 0.
            if (items.Length == 0)
            {
                return IntPtr.Zero;
            }

            var size = Marshal.SizeOf(typeof(T));
            // One block holds all elements back to back. If the struct were 24 bytes, three items
            // would take 72 bytes at offsets 0, 24 and 48.
            var buffer = Marshal.AllocHGlobal(size * items.Length);
            for (var i = 0; i < items.Length; i++)
            {
                // False because the freshly allocated block holds no earlier structure that would
                // need freeing first.
                Marshal.StructureToPtr(items[i], IntPtr.Add(buffer, i * size), false);
            }

            return buffer;
        }

        private static void FreeUnmanagedArray<T>(IntPtr buffer, int count)
        {
            // Matches the zero pointer ToUnmanagedArray returns for an empty list.
            if (buffer == IntPtr.Zero)
            {
                return;
            }

            var size = Marshal.SizeOf(typeof(T));
            for (var i = 0; i < count; i++)
            {
                // Frees the ANSI string copies that StructureToPtr allocated for each element,
                // before the block itself is released.
                Marshal.DestroyStructure(IntPtr.Add(buffer, i * size), typeof(T));
            }

            Marshal.FreeHGlobal(buffer);
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        /// <summary>
        /// Field order and types must follow the native Simple MAPI message layout. Sequential
        /// layout with ANSI strings marshals each string field as a char pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private sealed class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        /// <summary>
        /// Layout must match the native recipient descriptor; only recipClass and name are filled
        /// in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }

        /// <summary>
        /// Layout must match the native file descriptor; only position, path and name are filled
        /// in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string path;
            public string name;
            public IntPtr type;
        }
    }
}
