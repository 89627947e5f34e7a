/*
 * Base of every packet exchanged with the game server. A packet travels as one frame:
 * a 4-byte body length, a 2-byte PacketType and the body, all in network byte order.
 * The body holds the packet's public instance fields in declaration order (base class first),
 * written with Avabel.BinaryStreamWriter: numbers big-endian, strings as a 2-byte length and
 * UTF-8 bytes, arrays and lists as a 4-byte count (-1 for null) and their elements, other
 * classes and structs as their own public fields after a presence byte.
 */
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Avabel;

/// <summary>
/// Subclasses carry their data in public instance fields. FindClass and ReadObject need a
/// parameterless constructor of any access.
/// </summary>
public abstract class Packet
{
    /// <summary>
    /// ReadFrame reads exactly these bytes before the body. The length counts only the body, so a
    /// 10-byte body makes a 16-byte frame.
    /// </summary>
    public const int HeaderSize = 6;

    /// <summary>パケット種別</summary>
    public abstract PacketType packetType { get; }

    /// <summary>1フレーム分のバイト列（ヘッダ込み）を作る</summary>
    public byte[] ToFrame()
    {
        // The body is built in its own stream first, because the header needs its byte count
        // before the body can follow it.
        var body = new MemoryStream();
        using (var writer = new BinaryStreamWriter(body, Encoding.UTF8, true, true))
        {
            // The top-level packet gets no presence byte; FromBody reads it through ReadObject
            // directly to match.
            WriteObject(writer, this, GetType());
        }
        var bodyBytes = body.ToArray();
        var frame = new MemoryStream();
        using (var writer = new BinaryStreamWriter(frame, Encoding.UTF8, true, true))
        {
            writer.Write(bodyBytes.Length);
            // The cast to ushort makes the type two bytes, matching ReadUInt16BigEndian in
            // ReadFrame.
            writer.Write((ushort)packetType);
        }
        frame.Write(bodyBytes, 0, bodyBytes.Length);
        return frame.ToArray();
    }

    /// <summary>本体バイト列から種別に応じたパケットを作る。未知の種別はnull</summary>
    public static Packet FromBody(PacketType type, byte[] body, bool isResponse)
    {
        // An unknown type, or no class for that direction, yields null before any byte is read.
        var classType = FindClass(type, isResponse);
        if (classType == null) return null;
        var reader = new BinaryReader(new MemoryStream(body), Encoding.UTF8);
        // isResponse chooses between the request class and the response class that share one
        // PacketType.
        return (Packet)ReadObject(reader, classType, false);
    }

    /// <summary>1フレーム読む。接続が閉じたらfalse</summary>
    public static bool ReadFrame(Stream stream, out PacketType type, out byte[] body)
    {
        // The out values are set first, so they hold default and null when the stream closes
        // early.
        type = default(PacketType);
        body = null;
        var header = new byte[HeaderSize];
        if (!ReadFully(stream, header)) return false;
        // A zero length gives an empty body, and ReadFully then returns true without reading.
        int length = BinaryPrimitives.ReadInt32BigEndian(header);
        // Any two bytes cast to PacketType, and FromBody later returns null for a value with no
        // class.
        type = (PacketType)BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(4));
        body = new byte[length];
        return ReadFully(stream, body);
    }

    static bool ReadFully(Stream stream, byte[] buffer)
    {
        // Stream.Read may return fewer bytes than asked, so this loops until the buffer is full. A
        // result of 0 means the stream ended, and the method returns false even after a partial
        // read.
        int done = 0;
        while (done < buffer.Length)
        {
            int n = stream.Read(buffer, done, buffer.Length - done);
            if (n <= 0) return false;
            done += n;
        }
        return true;
    }

    /// <summary>
    /// Both maps are built together on the first FindClass call and kept after that.
    /// </summary>
    static Dictionary<PacketType, Type> requestTypes;
    static Dictionary<PacketType, Type> responseTypes;

    public static Type FindClass(PacketType type, bool isResponse)
    {
        // responseTypes is assigned last, so it marks both maps as built.
        if (responseTypes == null)
        {
            var req = new Dictionary<PacketType, Type>();
            var res = new Dictionary<PacketType, Type>();
            foreach (var t in typeof(Packet).Assembly.GetTypes())
            {
                // Only concrete, closed Packet types with a parameterless constructor qualify. One
                // instance of each is made just to ask its packetType.
                if (t.IsAbstract || t.ContainsGenericParameters || !typeof(Packet).IsAssignableFrom(t)) continue;
                if (t.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) == null) continue;
                var sample = (Packet)Activator.CreateInstance(t, true);
                // Types derived from ResponsePacket go to the response map, and every other type
                // goes to the request map.
                var dict = sample is ResponsePacket ? res : req;
                // A response class that derives from another keeps the more derived one.
                Type known;
                // Between two unrelated classes with the same PacketType, the first one enumerated
                // stays, since neither is assignable from the other.
                if (!dict.TryGetValue(sample.packetType, out known) || known.IsAssignableFrom(t)) dict[sample.packetType] = t;
            }
            requestTypes = req;
            responseTypes = res;
        }
        Type found;
        return (isResponse ? responseTypes : requestTypes).TryGetValue(type, out found) ? found : null;
    }

    static IEnumerable<FieldInfo> SerializedFields(Type t)
    {
        var chain = new List<Type>();
        // Each class is inserted at the front while walking up, so base-class fields come first.
        // The walk stops at object or ValueType.
        for (var c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType) chain.Insert(0, c);
        foreach (var c in chain)
        {
            // DeclaredOnly keeps inherited fields from appearing twice, once for each class in the
            // chain.
            foreach (var f in c.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                // Readonly fields and types that IsCarried rejects are skipped on both write and
                // read, so they take no bytes.
                if (f.IsInitOnly || !IsCarried(f.FieldType)) continue;
                yield return f;
            }
        }
    }

    /// <summary>The Dictionary&lt;,&gt; that t is or derives from (CompactDictionary), else null.</summary>
    static Type DictionaryBase(Type t)
    {
        // Walking base types lets a class derived from Dictionary<,> use its base type's key and
        // value types.
        for (var c = t; c != null; c = c.BaseType)
        {
            if (c.IsGenericType && c.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return c;
        }
        return null;
    }

    /// <summary>
    /// Engine objects, delegates and types that can't be made from their fields (interfaces,
    /// abstract classes, object) are not carried; both ends skip the same fields.
    /// </summary>
    static bool IsCarried(Type t)
    {
        // For an array or List<T>, the element type decides, so a List<GameObject> field is
        // skipped as a whole.
        var elem = t.IsArray ? t.GetElementType() : (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : t);
        elem = Nullable.GetUnderlyingType(elem) ?? elem;
        if (elem == typeof(object) || elem.IsInterface || elem.IsAbstract || elem.IsPointer) return false;
        if (typeof(Delegate).IsAssignableFrom(elem) || typeof(UnityEngine.Object).IsAssignableFrom(elem)) return false;
        return true;
    }

    static void WriteObject(BinaryStreamWriter w, object obj, Type t)
    {
        // No field names or counts are written, so the reader relies on getting the same field
        // list in the same order.
        foreach (var f in SerializedFields(t)) WriteValue(w, f.GetValue(obj), f.FieldType);
    }

    static void WriteValue(BinaryStreamWriter w, object v, Type t)
    {
        var under = Nullable.GetUnderlyingType(t);
        if (under != null)
        {
            // A nullable writes a flag, then the value only when present: int? null takes 1 byte
            // and int? 5 takes 5.
            w.Write(v != null);
            if (v != null) WriteValue(w, v, under);
            return;
        }
        // An enum travels as its underlying number, so a ushort-based enum takes 2 bytes.
        if (t.IsEnum) t = Enum.GetUnderlyingType(t);
        // DateTime is written as ToBinary's 64-bit value, which keeps its Kind, and TimeSpan as
        // its ticks. Both are read back from 8 bytes.
        if (t == typeof(bool)) w.Write((bool)v);
        else if (t == typeof(byte)) w.Write((byte)v);
        else if (t == typeof(sbyte)) w.Write(Convert.ToSByte(v));
        else if (t == typeof(short)) w.Write(Convert.ToInt16(v));
        else if (t == typeof(ushort)) w.Write(Convert.ToUInt16(v));
        else if (t == typeof(int)) w.Write(Convert.ToInt32(v));
        else if (t == typeof(uint)) w.Write(Convert.ToUInt32(v));
        else if (t == typeof(long)) w.Write(Convert.ToInt64(v));
        else if (t == typeof(ulong)) w.Write(Convert.ToUInt64(v));
        else if (t == typeof(float)) w.Write((float)v);
        else if (t == typeof(double)) w.Write((double)v);
        else if (t == typeof(char)) w.Write((char)v);
        else if (t == typeof(DateTime)) w.Write(((DateTime)v).ToBinary());
        else if (t == typeof(TimeSpan)) w.Write(((TimeSpan)v).Ticks);
        else if (t == typeof(string))
        {
            // The presence byte lets null and a present string be told apart. A null string is a
            // single 0 byte.
            w.Write(v != null);
            // ReadValue reads the length as a signed 16-bit byte count, so strings must stay
            // within 32767 UTF-8 bytes.
            if (v != null) w.Write((string)v, true);
        }
        else if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
        {
            // Arrays and List<T> both go through IList. A count of -1 marks null, so an empty list
            // (count 0) reads back empty, not null.
            var list = (IList)v;
            var elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            w.Write(list == null ? -1 : list.Count);
            if (list != null) foreach (var e in list) WriteValue(w, e, elem);
        }
        else if (DictionaryBase(t) != null)
        {
            var dict = (IDictionary)v;
            var args = DictionaryBase(t).GetGenericArguments();
            w.Write(dict == null ? -1 : dict.Count);
            // Each entry is written as key then value, using the dictionary's declared type
            // arguments.
            if (dict != null) foreach (DictionaryEntry e in dict) { WriteValue(w, e.Key, args[0]); WriteValue(w, e.Value, args[1]); }
        }
        else if (t.IsValueType && NumberForm(t) != null)
        {
            // A NumberForm struct is written as its primitive alone, so a struct that converts to
            // int takes 4 bytes with no presence byte.
            WriteValue(w, NumberForm(t).Invoke(null, new object[] { v }), NumberForm(t).ReturnType);
        }
        else if (t.IsValueType)
        {
            // A plain struct can't be null, so it gets no presence byte and its fields follow in
            // place.
            WriteObject(w, v, t);
        }
        else
        {
            // A class value gets a presence byte: 0 for null, otherwise 1 followed by its fields.
            w.Write(v != null);
            if (v != null) WriteObject(w, v, t);
        }
    }

    /// <summary>
    /// A struct that keeps its value private (like SeatNo) travels as the number it converts to:
    /// its implicit conversion to a primitive, read back through its constructor.
    /// </summary>
    static MethodInfo NumberForm(Type t)
    {
        // Any public instance field rules this form out, so ordinary data structs travel field by
        // field instead.
        if (t.GetFields(BindingFlags.Public | BindingFlags.Instance).Length > 0) return null;
        foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
        {
            // This needs an implicit conversion from t to a primitive and a public constructor
            // that takes that primitive, so the value can be written and rebuilt.
            if (m.Name == "op_Implicit" && m.ReturnType.IsPrimitive && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == t
                && t.GetConstructor(new[] { m.ReturnType }) != null)
            {
                return m;
            }
        }
        return null;
    }

    static object ReadObject(BinaryReader r, Type t, bool boxedStruct)
    {
        // For a struct, the fields are set on this boxed copy, and the box is returned, so the
        // values set here are kept.
        object obj = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
        foreach (var f in SerializedFields(t)) f.SetValue(obj, ReadValue(r, f.FieldType));
        return obj;
    }

    static byte[] ReadBytes(BinaryReader r, int n)
    {
        // BinaryReader.ReadBytes returns fewer bytes at the end of the stream instead of throwing,
        // so a short read becomes EndOfStreamException.
        var b = r.ReadBytes(n);
        if (b.Length != n) throw new EndOfStreamException();
        return b;
    }

    static object ReadValue(BinaryReader r, Type t)
    {
        var under = Nullable.GetUnderlyingType(t);
        if (under != null) return r.ReadBoolean() ? ReadValue(r, under) : null;
        if (t.IsEnum) return Enum.ToObject(t, ReadValue(r, Enum.GetUnderlyingType(t)));
        // Any non-zero byte reads as true.
        if (t == typeof(bool)) return r.ReadByte() != 0;
        if (t == typeof(byte)) return r.ReadByte();
        if (t == typeof(sbyte)) return r.ReadSByte();
        // Numbers are decoded big-endian through BinaryPrimitives, because BinaryReader's own
        // number methods read little-endian.
        if (t == typeof(short)) return BinaryPrimitives.ReadInt16BigEndian(ReadBytes(r, 2));
        if (t == typeof(ushort)) return BinaryPrimitives.ReadUInt16BigEndian(ReadBytes(r, 2));
        if (t == typeof(int)) return BinaryPrimitives.ReadInt32BigEndian(ReadBytes(r, 4));
        if (t == typeof(uint)) return BinaryPrimitives.ReadUInt32BigEndian(ReadBytes(r, 4));
        if (t == typeof(long)) return BinaryPrimitives.ReadInt64BigEndian(ReadBytes(r, 8));
        if (t == typeof(ulong)) return BinaryPrimitives.ReadUInt64BigEndian(ReadBytes(r, 8));
        if (t == typeof(float)) return BinaryPrimitives.ReadSingleBigEndian(ReadBytes(r, 4));
        if (t == typeof(double)) return BinaryPrimitives.ReadDoubleBigEndian(ReadBytes(r, 8));
        // A char arrives as a 2-byte UTF-16 code unit.
        if (t == typeof(char)) return (char)BinaryPrimitives.ReadUInt16BigEndian(ReadBytes(r, 2));
        if (t == typeof(DateTime)) return DateTime.FromBinary(BinaryPrimitives.ReadInt64BigEndian(ReadBytes(r, 8)));
        if (t == typeof(TimeSpan)) return new TimeSpan(BinaryPrimitives.ReadInt64BigEndian(ReadBytes(r, 8)));
        if (t == typeof(string))
        {
            if (r.ReadByte() == 0) return null;
            // For "abc" the bytes are 01, then 00 03, then three UTF-8 bytes.
            int len = BinaryPrimitives.ReadInt16BigEndian(ReadBytes(r, 2));
            return Encoding.UTF8.GetString(ReadBytes(r, len));
        }
        if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
        {
            int count = BinaryPrimitives.ReadInt32BigEndian(ReadBytes(r, 4));
            // Any negative count, including -1, reads back as null.
            if (count < 0) return null;
            var elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            if (t.IsArray)
            {
                // Array.CreateInstance makes an array of the element type, so the result fits the
                // field.
                var arr = Array.CreateInstance(elem, count);
                for (int i = 0; i < count; i++) arr.SetValue(ReadValue(r, elem), i);
                return arr;
            }
            // The list is made with its parameterless constructor and filled through IList.Add.
            var list = (IList)Activator.CreateInstance(t);
            for (int i = 0; i < count; i++) list.Add(ReadValue(r, elem));
            return list;
        }
        if (DictionaryBase(t) != null)
        {
            int count = BinaryPrimitives.ReadInt32BigEndian(ReadBytes(r, 4));
            if (count < 0) return null;
            var args = DictionaryBase(t).GetGenericArguments();
            var dict = (IDictionary)Activator.CreateInstance(t);
            // Each key is read before its value, as they were written. A repeated key overwrites
            // the earlier entry through the indexer.
            for (int i = 0; i < count; i++) { var k = ReadValue(r, args[0]); dict[k] = ReadValue(r, args[1]); }
            return dict;
        }
        if (t.IsValueType && NumberForm(t) != null)
        {
            var number = ReadValue(r, NumberForm(t).ReturnType);
            // The primitive that was read is passed to the constructor NumberForm checked for.
            return t.GetConstructor(new[] { NumberForm(t).ReturnType }).Invoke(new[] { number });
        }
        if (t.IsValueType) return ReadObject(r, t, true);
        // A class is read only when its presence byte is non-zero, otherwise the result is null.
        return r.ReadByte() == 0 ? null : ReadObject(r, t, false);
    }
}
