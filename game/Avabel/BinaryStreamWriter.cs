/*
 * Serializes primitive values, arrays, strings and Vector3 into a Stream as raw bytes. Every path
 * ends in the static Write(Stream, byte[], ...) near the bottom, which can pass the bytes through
 * BinaryStreamUtil.ChangeByteOrder before writing them. Typed values reach it through the generic
 * Write<T> helpers, which turn a value into bytes with a converter such as BitConverter.GetBytes.
 * Instance methods use the writer's own stream and byte-order flag, while the static overloads
 * take a stream and default to changing byte order. Arrays get a 2-byte count prefix and strings a
 * 1- or 2-byte length prefix; ToBytes reads the whole stream back into an array.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Avabel
{
    /// <summary>
    /// Holds a stream, an encoding, a byte-order flag and a keep-stream flag. The constructor sets
    /// all four, and the protected setters let only subclasses change them. Disposing calls Close,
    /// which closes the stream unless keepStream was true.
    /// </summary>
    public class BinaryStreamWriter : System.IDisposable
    {
        /// <summary>
        /// Constructors without a Stream create a new MemoryStream, and those without an Encoding
        /// use UTF-8. Every chain ends in the four-argument constructor.
        /// </summary>
        public BinaryStreamWriter() : this(new MemoryStream(), Encoding.UTF8)
        {
            return;
        }
        public BinaryStreamWriter(Stream input) : this(input, Encoding.UTF8)
        {
            return;
        }
        public BinaryStreamWriter(Encoding encode) : this(new MemoryStream(), encode)
        {
            return;
        }
        /// <summary>
        /// With only a stream and an encoding, byte-order change is on and keepStream is false, so
        /// Close or Dispose also closes the caller's stream.
        /// </summary>
        public BinaryStreamWriter(Stream input, Encoding encode) : this(input, encode, true, false)
        {
            return;
        }
        /// <summary>
        /// keepStream is false here, so disposing closes the internally created MemoryStream; call
        /// ToBytes before that.
        /// </summary>
        public BinaryStreamWriter(Encoding encode, bool changeByteOrder) : this(encode, changeByteOrder, false)
        {
            return;
        }
        public BinaryStreamWriter(Stream input, Encoding encode, bool changeByteOrder) : this(input, encode, changeByteOrder, false)
        {
            return;
        }
        public BinaryStreamWriter(Encoding encode, bool changeByteOrder, bool keepStream) : this(new MemoryStream(), encode, changeByteOrder, keepStream)
        {
            return;
        }
        /// <summary>
        /// Stores the arguments as given; a null stream is not rejected here and fails only when a
        /// member first uses it.
        /// </summary>
        public BinaryStreamWriter(Stream input, Encoding encode, bool changeByteOrder, bool keepStream) : base()
        {
            stream = input;
            encoding = encode;
            isChangeByteOrder = changeByteOrder;
            isKeepStream = keepStream;
            return;
        }
        public virtual Stream stream
        {
            get
            {
                return _stream;
            }
            protected set
            {
                _stream = value;
            }
        }
        public virtual Encoding encoding
        {
            get
            {
                return _encoding;
            }
            protected set
            {
                _encoding = value;
            }
        }
        public virtual bool isChangeByteOrder
        {
            get
            {
                return _isChangeByteOrder;
            }
            protected set
            {
                _isChangeByteOrder = value;
            }
        }
        public virtual bool isKeepStream
        {
            get
            {
                return _isKeepStream;
            }
            protected set
            {
                _isKeepStream = value;
            }
        }
        /// <summary>
        /// canRead, canSeek, canWrite, length and position forward directly to the underlying
        /// stream, so they behave and throw exactly as that stream does.
        /// </summary>
        public virtual bool canRead
        {
            get
            {
                return stream.CanRead;
            }
        }
        public virtual bool canSeek
        {
            get
            {
                return stream.CanSeek;
            }
        }
        public virtual bool canWrite

        {
            get
            {
                return stream.CanWrite;
            }
        }
        public virtual long length
        {
            get
            {
                return stream.Length;
            }
        }
        public virtual long position
        {
            get
            {
                return stream.Position;
            }
            set
            {
                stream.Position = value;
            }
        }
        public virtual void Flush()
        {
            stream.Flush();
            return;
        }
        /// <summary>
        /// Writes size*count raw bytes from buffer starting at offset, with no count prefix. Byte
        /// order is changed only when the writer's flag is on and ignoreByteOrder is false, and it
        /// is the caller's buffer that is handed to ChangeByteOrder.
        /// </summary>
        public virtual void Write(byte[] buffer, int offset, int size, int count = 1, bool ignoreByteOrder = false)
        {
            Write(stream, buffer, offset, size, count, isChangeByteOrder && (ignoreByteOrder == false));
            return;
        }
        /// <summary>
        /// Writes a single value: up to size bytes of the converter's output, under the same flag
        /// rule as above.
        /// </summary>
        public virtual void Write<T>(Func<T, byte[]> converter, T value, int size, bool ignoreByteOrder = false)
        {
            Write<T>(converter, stream, value, size, isChangeByteOrder && (ignoreByteOrder == false));
            return;
        }
        /// <summary>
        /// Writes an array: first a 2-byte count, then count elements, with the same flag applied
        /// to the prefix and to each element.
        /// </summary>
        public virtual void Write<T>(Func<T, byte[]> converter, T[] value, int size, int count, bool ignoreByteOrder = false)
        {
            Write<T>(converter, stream, value, size, count, isChangeByteOrder && (ignoreByteOrder == false));
            return;
        }
        /// <summary>
        /// Single bool, byte and sbyte values go to the static overloads, so they use the static
        /// default byte-order setting rather than the writer's flag.
        /// </summary>
        public virtual void Write(bool val)
        {
            Write(stream, val);
            return;
        }

        public static void Write(Stream stream, bool val)
        {
            // true becomes the single byte 1 and false becomes 0.
            Write((bool buf) =>
            {
                return new byte[] { ((buf) ? ((byte)1) : ((byte)0)) };
            }, stream, val, TypeSize.BYTE_SIZE);
            return;
        }
        /// <summary>
        /// Unlike the single bool, the array goes through the instance generic path, so its 2-byte
        /// count prefix follows the writer's flag. An empty array writes only the prefix, and a
        /// null array throws at val.Length.
        /// </summary>
        public virtual void Write(bool[] val)
        {
            Write((bool buf) => new byte[] { ((buf) ? ((byte)1) : ((byte)0)) }, val, TypeSize.BYTE_SIZE, val.Length);
            return;
        }

        /// <summary>
        /// Static array overloads always use the default byte-order change for the count prefix and
        /// the elements, whatever a writer instance is set to.
        /// </summary>
        public static void Write(Stream stream, bool[] val)
        {
            Write((bool buf) =>
            {
                return new byte[] { ((buf) ? ((byte)1) : ((byte)0)) };
            }, stream, val, TypeSize.BYTE_SIZE, val.Length);
            return;
        }
        public virtual void Write(byte val)
        {
            Write(stream, val);
            return;
        }

        public static void Write(Stream stream, byte val)
        {
            Write((byte buf) =>
            {
                return new byte[] { buf };
            }, stream, val, TypeSize.BYTE_SIZE);
            return;
        }
        public virtual void Write(byte[] val)
        {
            Write((byte buf) => new byte[] { buf }, val, TypeSize.BYTE_SIZE, val.Length);
            return;
        }

        public static void Write(Stream stream, byte[] val)
        {
            Write((byte buf) =>
            {
                return new byte[] { buf };
            }, stream, val, TypeSize.BYTE_SIZE, val.Length);
            return;
        }
        public virtual void Write(sbyte val)
        {
            Write(stream, val);
            return;
        }
        public static void Write(Stream stream, sbyte val)
        {
            Write((sbyte buf) =>
            {
                // unchecked keeps the two's-complement bit pattern, so -1 is written as 255.
                return new byte[] { unchecked((byte)buf) };
            }, stream, val, TypeSize.BYTE_SIZE);
            return;
        }
        public virtual void Write(sbyte[] val)
        {
            Write((sbyte buf) => new byte[] { unchecked((byte)buf) }, val, TypeSize.BYTE_SIZE, val.Length);
            return;
        }

        public static void Write(Stream stream, sbyte[] val)
        {
            Write((sbyte buf) =>
            {
                return new byte[] { unchecked((byte)buf) };
            }, stream, val, TypeSize.BYTE_SIZE, val.Length);
            return;
        }
        public virtual void Write(char val)
        {
            // From char onward, instance overloads use the instance generic Write, so the writer's
            // byte-order flag applies. BitConverter.GetBytes returns the value in the machine's
            // native order before any change.
            Write(BitConverter.GetBytes, val, TypeSize.CHAR_SIZE);
            return;
        }

        public static void Write(Stream stream, char val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.CHAR_SIZE);
            return;
        }
        public virtual void Write(char[] val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.CHAR_SIZE, val.Length);
            return;
        }

        public static void Write(Stream stream, char[] val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.CHAR_SIZE, val.Length);
            return;
        }
        public virtual void Write(short val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.SHORT_SIZE);
            return;
        }

        public static void Write(Stream stream, short val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.SHORT_SIZE);
            return;
        }
        public virtual void Write(short[] val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.SHORT_SIZE, val.Length);
            return;
        }

        public static void Write(Stream stream, short[] val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.SHORT_SIZE, val.Length);
            return;
        }
        public virtual void Write(ushort val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.SHORT_SIZE);
            return;
        }

        public static void Write(Stream stream, ushort val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.SHORT_SIZE);
            return;
        }
        public virtual void Write(ushort[] val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.SHORT_SIZE, val.Length);
            return;
        }

        public static void Write(Stream stream, ushort[] val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.SHORT_SIZE, val.Length);
            return;
        }
        public virtual void Write(int val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.INT_SIZE);
            return;
        }

        public static void Write(Stream stream, int val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.INT_SIZE);
            return;
        }
        public virtual void Write(int[] val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.INT_SIZE, val.Length);
            return;
        }

        public static void Write(Stream stream, int[] val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.INT_SIZE, val.Length);
            return;
        }
        public virtual void Write(uint val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.INT_SIZE);
            return;
        }

        public static void Write(Stream stream, uint val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.INT_SIZE);
            return;
        }
        public virtual void Write(uint[] val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.INT_SIZE, val.Length);
            return;
        }

        public static void Write(Stream stream, uint[] val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.INT_SIZE, val.Length);
            return;
        }
        public virtual void Write(long val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.LONG_SIZE);
            return;
        }

        public static void Write(Stream stream, long val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.LONG_SIZE);
            return;
        }
        public virtual void Write(long[] val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.LONG_SIZE, val.Length);
            return;
        }

        public static void Write(Stream stream, long[] val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.LONG_SIZE, val.Length);
            return;
        }
        public virtual void Write(ulong val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.LONG_SIZE);
            return;
        }

        public static void Write(Stream stream, ulong val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.LONG_SIZE);
            return;
        }
        public virtual void Write(ulong[] val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.LONG_SIZE, val.Length);
            return;
        }

        public static void Write(Stream stream, ulong[] val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.LONG_SIZE, val.Length);
            return;
        }
        public virtual void Write(float val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.FLOAT_SIZE);
            return;
        }

        public static void Write(Stream stream, float val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.FLOAT_SIZE);
            return;
        }
        public virtual void Write(float[] val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.FLOAT_SIZE, val.Length);
            return;
        }

        public static void Write(Stream stream, float[] val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.FLOAT_SIZE, val.Length);
            return;
        }
        public virtual void Write(double val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.DOUBLE_SIZE);
            return;
        }

        public static void Write(Stream stream, double val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.DOUBLE_SIZE);
            return;
        }
        public virtual void Write(double[] val)
        {
            Write(BitConverter.GetBytes, val, TypeSize.DOUBLE_SIZE, val.Length);
            return;
        }

        public static void Write(Stream stream, double[] val)
        {
            Write(BitConverter.GetBytes, stream, val, TypeSize.DOUBLE_SIZE, val.Length);
            return;
        }
        /// <summary>
        /// Uses the writer's stream, encoding and byte-order flag; the flag matters only for the
        /// 2-byte length form.
        /// </summary>
        public virtual void Write(string val, bool isLongLen = false)
        {
            Write(stream, val, encoding, isLongLen, isChangeByteOrder);
            return;
        }

        /// <summary>データストリームへ文字列出力
        /// 
        /// </summary>
        /// <param name="isLongLen">true:長さ出力 short</param>
        public static void Write(Stream stream, string val, Encoding encoding, bool isLongLen = false, bool isChangeByteOrder = true)
        {
            // The prefix counts encoded bytes, not characters: with UTF-8, three characters that
            // take 3 bytes each give a length of 9.
            byte[] base_bytes = encoding.GetBytes(val);
            int len = base_bytes.Length;
            if (isLongLen)
            {
                // The length is cast to short, so lengths above 32767 wrap to a negative prefix
                // while all the bytes are still written.
                Write(BitConverter.GetBytes, stream, (short)len, TypeSize.SHORT_SIZE, isChangeByteOrder);
            }
            else
            {
                // The 1-byte prefix keeps only the low 8 bits: a 300-byte string gets a prefix of
                // 44, yet all 300 bytes follow.
                Write(stream, (byte)len);
            }
            // The bytes follow the prefix one at a time with no terminator, so the prefix is the
            // only record of where the string ends.
            for (int i = 0; i < len; ++i)
            {
                Write(stream, base_bytes[i]);
            }
            return;
        }
        /// <summary>
        /// Writes x, y and z as three floats in that order with no prefix, each following the
        /// writer's byte-order flag.
        /// </summary>
        public virtual void Write(UnityEngine.Vector3 val)
        {
            Write(val.x);
            Write(val.y);
            Write(val.z);
            return;
        }

        /// <summary>
        /// The static form always applies the default byte-order change to each component.
        /// </summary>
        public static void Write(Stream stream, UnityEngine.Vector3 val)
        {
            Write(stream, val.x);
            Write(stream, val.y);
            Write(stream, val.z);
            return;
        }
        /// <summary>
        /// The named WriteX methods each call the matching Write overload, so their output is
        /// identical to that overload's.
        /// </summary>
        public virtual void WriteBool(bool val)
        {
            Write(val);
            return;
        }
        public virtual void WriteBools(bool[] val)
        {
            Write(val);
            return;
        }
        public virtual void WriteByte(byte val)
        {
            Write(val);
            return;
        }
        public virtual void WriteBytes(byte[] val)
        {
            Write(val);
            return;
        }
        public virtual void WriteSByte(sbyte val)
        {
            Write(val);
            return;
        }
        public virtual void WriteSBytes(sbyte[] val)
        {
            Write(val);
            return;
        }
        public virtual void WriteChar(char val)
        {
            Write(val);
            return;
        }
        public virtual void WriteChars(char[] val)
        {
            Write(val);
            return;
        }
        public virtual void WriteShort(short val)
        {
            Write(val);
            return;
        }
        public virtual void WriteShorts(short[] val)
        {
            Write(val);
            return;
        }
        public virtual void WriteUshort(ushort val)
        {
            Write(val);
            return;
        }
        public virtual void WriteUShorts(ushort[] val)
        {
            Write(val);
            return;
        }
        public virtual void WriteInt(int val)
        {
            Write(val);
            return;
        }
        public virtual void WriteInts(int[] val)
        {
            Write(val);
            return;
        }
        public virtual void WriteUInt(uint val)
        {
            Write(val);
            return;
        }
        public virtual void WriteUInts(uint[] val)
        {
            Write(val);
            return;
        }
        public virtual void WriteLong(long val)
        {
            Write(val);
            return;
        }
        public virtual void WriteLongs(long[] val)
        {
            Write(val);
            return;
        }
        public virtual void WriteULong(ulong val)
        {
            Write(val);
            return;
        }
        public virtual void WriteUlongs(ulong[] val)
        {
            Write(val);
            return;
        }
        public virtual void WriteFloat(float val)
        {
            Write(val);
            return;
        }
        public virtual void WriteFloats(float[] val)
        {
            Write(val);
            return;
        }
        public virtual void WriteDouble(double val)
        {
            Write(val);
            return;
        }
        public virtual void WriteDoubles(double[] val)
        {
            Write(val);
            return;
        }
        public virtual void WriteString(string val, bool isLongLen = false)
        {
            Write(val, isLongLen);
            return;
        }

        public virtual void WriteVector3(UnityEngine.Vector3 val)
        {
            Write(val);
            return;
        }
        /// <summary>
        /// Closes the stream only when isKeepStream is false; otherwise the stream stays open for
        /// its owner.
        /// </summary>
        public virtual void Close()
        {
            if (isKeepStream == false)
            {
                stream.Close();
            }
            return;
        }

        /// <summary>
        /// Seek and SetLength pass through to the stream unchanged.
        /// </summary>
        public virtual long Seek(long offset, SeekOrigin loc)
        {
            return stream.Seek(offset, loc);
        }

        public virtual void SetLength(long value)
        {
            stream.SetLength(value);
            return;
        }

        /// <summary>
        /// Copies the entire stream into a new array, no matter where writing stopped.
        /// </summary>
        public virtual byte[] ToBytes()
        {
            // pos counts the bytes still to read, starting at the full length. For example, with
            // length 10 and a first read of 6, pos becomes 4, so the next read lands at offset
            // 10-4 = 6.
            long pos = stream.Length;
            byte[] ret_bytes = new byte[pos];
            // Rewinding makes the copy start at the first byte; on a stream that cannot seek,
            // reading starts from the current position instead.
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            while (pos > 0)
            {
                // Each read asks for at most int.MaxValue bytes because Stream.Read takes an int
                // count.
                int len = (pos > int.MaxValue) ? int.MaxValue : (int)pos;
                int read_len = stream.Read(ret_bytes, offset: (int)(ret_bytes.LongLength - pos), count: len);
                // A read of zero ends the loop early, and the array's remaining bytes stay zero.
                if (read_len <= 0)
                {
                    break;
                }
                pos -= read_len;
            }
            // After a full read the position sits at the end of the stream, so later writes append
            // rather than overwrite.
            return ret_bytes;
        }
        /// <summary>
        /// Dispose only calls Close, so keepStream decides whether a using block closes the stream.
        /// </summary>
        public void Dispose()
        {
            Close();
            return;
        }

        /// <summary>
        /// Every other Write ends here. When isChangeByteOrder is true, the buffer goes through
        /// ChangeByteOrder first; then size*count bytes from offset go out in a single stream.Write
        /// call.
        /// </summary>
        public static void Write(Stream stream, byte[] buffer, int offset, int size, int count = 1, bool isChangeByteOrder = true)
        {
            if (isChangeByteOrder)
            {
                BinaryStreamUtil.ChangeByteOrder(buffer, offset, size, count);
            }
            stream.Write(buffer, offset, (size * count));
            return;
        }

        /// <summary>データストリームへ出力
        /// 
        /// </summary>
        /// <param name="isChangeByteOrder">
        /// true:エンディアン変換
        /// </param>
        public static void Write<T>(Func<T, byte[]> converter, Stream stream, T value, int size, bool isChangeByteOrder = true)
        {
            // Only the first size bytes of the converter's result are written, and a result
            // shorter than size makes the stream write throw.
            Write(stream, converter(value), 0, size, 1, isChangeByteOrder);
            return;
        }

        public static void Write<T>(Func<T, byte[]> converter, Stream stream, T[] value, int size, int count, bool isChangeByteOrder = true)
        {
            // The count prefix is a short, so arrays of more than 32767 elements get a wrapped
            // prefix while every element is still written.
            Write(BitConverter.GetBytes, stream, (short)count, TypeSize.SHORT_SIZE, isChangeByteOrder);
            // One scratch buffer of size bytes is reused for every element. BlockCopy takes
            // exactly size bytes from each converter result and throws if there are fewer.
            byte[] buffer = new byte[size];
            for (int i = 0; i < count; ++i)
            {
                Buffer.BlockCopy(converter(value[i]), 0, buffer, 0, size);
                Write(stream, buffer, 0, size, 1, isChangeByteOrder);
            }
            return;
        }
        /// <summary>
        /// Every constructor reaches the four-argument one, which replaces these initial values.
        /// </summary>
        private Stream _stream;

        private Encoding _encoding = Encoding.UTF8;
        private bool _isChangeByteOrder = true;
        private bool _isKeepStream = true;
    }

}
