/*
 * Reads big-endian (network order) integers from a byte array, whatever the machine's own order.
 */
namespace System
{
    public static class BitConverterBe
    {
        public static int ToInt32(byte[] value, int startIndex)
        {
            return (value[startIndex] << 24) | (value[startIndex + 1] << 16) | (value[startIndex + 2] << 8) | value[startIndex + 3];
        }

        public static short ToInt16(byte[] value, int startIndex)
        {
            return (short)((value[startIndex] << 8) | value[startIndex + 1]);
        }
    }
}
