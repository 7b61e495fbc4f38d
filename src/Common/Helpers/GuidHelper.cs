/*
 * Maps an int to a Guid and back through the Guid's first four bytes.
 */
namespace Common.Helpers
{
    using System;

    public static class GuidHelper
    {
        public static Guid IntToGuid(int value)
        {
            // The other twelve bytes stay zero, so GuidToInt returns the original value.
            var bytes = new byte[16];
            BitConverter.GetBytes(value).CopyTo(bytes, 0);
            return new Guid(bytes);
        }

        public static int GuidToInt(Guid value)
        {
            return BitConverter.ToInt32(value.ToByteArray(), 0);
        }
    }
}
