// Stand-in for the JSONObject asset-store library (global class JSONObject): a small real JSON
// parser with only the members the game calls (parse from text, GetField, indexers, list, str, b,
// ToString). Text that does not parse gives a null-type object.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    /// <summary>
    /// type and keys are private in this stub and the number is held in a private field, whereas
    /// the library exposes type, keys and the number n as public fields; here a value can only be
    /// read through GetField, the indexers, list, str, b and ToString.
    /// </summary>
    Type type = Type.NULL;
    List<string> keys;

    /// <summary>Array items, or the values of an object in key order.</summary>
    public List<JSONObject> list;
    /// <summary>The text of a string value.</summary>
    public string str;
    /// <summary>The value of a bool.</summary>
    public bool b;
    double number;

    JSONObject() { }

    public JSONObject(string text)
    {
        int pos = 0;
        JSONObject parsed = null;
        try
        {
            parsed = Parse(text ?? string.Empty, ref pos);
            SkipSpace(text, ref pos);
            if (pos != text.Length) parsed = null;
        }
        catch (System.FormatException) { parsed = null; }
        catch (System.ArgumentOutOfRangeException) { parsed = null; }
        if (parsed != null)
        {
            type = parsed.type; keys = parsed.keys; list = parsed.list; str = parsed.str; b = parsed.b; number = parsed.number;
        }
    }

    /// <summary>The value stored under name, or null when this is not an object or has no such field.</summary>
    public JSONObject GetField(string name)
    {
        if (type != Type.OBJECT) return null;
        int i = keys.IndexOf(name);
        return i < 0 ? null : list[i];
    }

    public JSONObject this[int index]
    {
        get { return (list != null && index >= 0 && index < list.Count) ? list[index] : null; }
    }

    public JSONObject this[string name]
    {
        get { return GetField(name); }
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING: WriteString(sb, str); break;
            case Type.NUMBER: sb.Append(number.ToString("R", CultureInfo.InvariantCulture)); break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.ARRAY:
                sb.Append('[');
                for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); list[i].Write(sb); }
                sb.Append(']');
                break;
            case Type.OBJECT:
                sb.Append('{');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    WriteString(sb, keys[i]); sb.Append(':'); list[i].Write(sb);
                }
                sb.Append('}');
                break;
            default: sb.Append("null"); break;
        }
    }

    static void WriteString(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }

    static void SkipSpace(string t, ref int pos)
    {
        while (pos < t.Length && char.IsWhiteSpace(t[pos])) pos++;
    }

    static JSONObject Parse(string t, ref int pos)
    {
        SkipSpace(t, ref pos);
        if (pos >= t.Length) throw new System.FormatException("end of text");
        char c = t[pos];
        var o = new JSONObject();
        if (c == '{')
        {
            o.type = Type.OBJECT; o.keys = new List<string>(); o.list = new List<JSONObject>();
            pos++; SkipSpace(t, ref pos);
            if (t[pos] == '}') { pos++; return o; }
            while (true)
            {
                SkipSpace(t, ref pos);
                if (t[pos] != '"') throw new System.FormatException("key expected");
                string key = ParseString(t, ref pos);
                SkipSpace(t, ref pos);
                if (t[pos] != ':') throw new System.FormatException("':' expected");
                pos++;
                o.keys.Add(key); o.list.Add(Parse(t, ref pos));
                SkipSpace(t, ref pos);
                if (t[pos] == ',') { pos++; continue; }
                if (t[pos] == '}') { pos++; return o; }
                throw new System.FormatException("',' or '}' expected");
            }
        }
        if (c == '[')
        {
            o.type = Type.ARRAY; o.list = new List<JSONObject>();
            pos++; SkipSpace(t, ref pos);
            if (t[pos] == ']') { pos++; return o; }
            while (true)
            {
                o.list.Add(Parse(t, ref pos));
                SkipSpace(t, ref pos);
                if (t[pos] == ',') { pos++; continue; }
                if (t[pos] == ']') { pos++; return o; }
                throw new System.FormatException("',' or ']' expected");
            }
        }
        if (c == '"') { o.type = Type.STRING; o.str = ParseString(t, ref pos); return o; }
        if (Word(t, ref pos, "true")) { o.type = Type.BOOL; o.b = true; return o; }
        if (Word(t, ref pos, "false")) { o.type = Type.BOOL; o.b = false; return o; }
        if (Word(t, ref pos, "null")) { o.type = Type.NULL; return o; }
        int start = pos;
        while (pos < t.Length && "+-0123456789.eE".IndexOf(t[pos]) >= 0) pos++;
        if (pos == start) throw new System.FormatException("value expected");
        o.type = Type.NUMBER;
        o.number = double.Parse(t.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
        return o;
    }

    static bool Word(string t, ref int pos, string word)
    {
        if (string.CompareOrdinal(t, pos, word, 0, word.Length) != 0) return false;
        pos += word.Length;
        return true;
    }

    static string ParseString(string t, ref int pos)
    {
        var sb = new StringBuilder();
        pos++;
        while (true)
        {
            char c = t[pos++];
            if (c == '"') return sb.ToString();
            if (c != '\\') { sb.Append(c); continue; }
            char e = t[pos++];
            switch (e)
            {
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'u': sb.Append((char)int.Parse(t.Substring(pos, 4), NumberStyles.HexNumber)); pos += 4; break;
                default: sb.Append(e); break;
            }
        }
    }
}
