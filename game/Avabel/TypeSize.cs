/*
 * Sizes in bytes of the value types the binary streams read and write.
 */
namespace Avabel
{
    public static class TypeSize
    {
        public const int BYTE_SIZE = 1;
        public const int CHAR_SIZE = 2;
        public const int SHORT_SIZE = 2;
        public const int INT_SIZE = 4;
        public const int LONG_SIZE = 8;
        public const int FLOAT_SIZE = 4;
        public const int DOUBLE_SIZE = 8;
    }
}
