/*
 * Byte order of the binary streams: values are sent big-endian, so on a little-endian machine the
 * bytes of each value are reversed in place before writing.
 */
using System;

namespace Avabel
{
    public static class BinaryStreamUtil
    {
        /// <summary>Reverses the bytes of count values of size bytes each, from offset, when the machine is little-endian.</summary>
        public static void ChangeByteOrder(byte[] buffer, int offset, int size, int count)
        {
            if (!BitConverter.IsLittleEndian || size <= 1)
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                Array.Reverse(buffer, offset + i * size, size);
            }
        }
    }
}
