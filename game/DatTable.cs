using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// One table of the game's data archive: a tab-separated text file in the archive (FileName + ".txt"),
/// the first line naming the columns (the element's fields), then one row a line. Rows are found by their leading columns.
/// </summary>
public abstract class DatTableBase
{
	public string FileName;

	protected DatTableBase(string fileName)
	{
		FileName = fileName;
	}

	public abstract void Load(string text);

	/// <summary>Text of one cell value as the key comparison sees it (enums by their number).</summary>
	public static string KeyText(object key)
	{
		if (key == null) return string.Empty;
		if (key is Enum) return Convert.ToInt64(key).ToString(CultureInfo.InvariantCulture);
		if (key is bool b) return b ? "1" : "0";
		return Convert.ToString(key, CultureInfo.InvariantCulture);
	}

	/// <summary>The rows of a table text as elements: each column sets the element's field (or property) of the column's name.</summary>
	public static List<T> ReadRows<T>(string text, List<string[]> cellsOut = null) where T : new()
	{
		var result = new List<T>();
		var lines = text.Replace("\r", string.Empty).Split('\n');
		var header = lines[0].Split('\t');
		var members = new MemberInfo[header.Length];
		const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
		for (int c = 0; c < header.Length; c++)
		{
			var name = header[c].Trim();
			members[c] = (MemberInfo)typeof(T).GetField(name, flags) ?? typeof(T).GetProperty(name, flags);
		}
		for (int l = 1; l < lines.Length; l++)
		{
			if (lines[l].Length == 0 || lines[l].StartsWith("#")) continue;
			var cells = lines[l].Split('\t');
			object elem = new T();
			for (int c = 0; c < cells.Length && c < members.Length; c++)
			{
				var field = members[c] as FieldInfo;
				var prop = members[c] as PropertyInfo;
				if (field == null && (prop == null || !prop.CanWrite)) continue;
				var type = field != null ? field.FieldType : prop.PropertyType;
				var value = ParseValue(cells[c], type);
				if (value == null && type.IsValueType) continue;
				if (field != null) field.SetValue(elem, value); else prop.SetValue(elem, value);
			}
			result.Add((T)elem);
			if (cellsOut != null) cellsOut.Add(cells);
		}
		return result;
	}

	/// <summary>Reads a cell into a value of the given type: numbers, flags, enums (name or number), text, and lists split at ','
	/// (';' between values of several fields).</summary>
	public static object ParseValue(string cell, Type type)
	{
		cell = cell ?? string.Empty;
		if (type == typeof(string)) return cell;
		var nullable = Nullable.GetUnderlyingType(type);
		if (nullable != null) return cell.Length == 0 ? null : ParseValue(cell, nullable);
		if (type.IsArray)
		{
			// an array of values of several fields (a struct): its values are split at ';', their fields at ','
			var element = type.GetElementType();
			char separator = element.IsValueType && !element.IsPrimitive && !element.IsEnum ? ';' : ',';
			var parts = cell.Length == 0 ? new string[0] : cell.Split(separator);
			var arr = Array.CreateInstance(type.GetElementType(), parts.Length);
			for (int i = 0; i < parts.Length; i++) arr.SetValue(ParseValue(parts[i].Trim(), type.GetElementType()), i);
			return arr;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			var list = (System.Collections.IList)Activator.CreateInstance(type);
			var itemType = type.GetGenericArguments()[0];
			if (cell.Length > 0) foreach (var part in cell.Split(',')) list.Add(ParseValue(part.Trim(), itemType));
			return list;
		}
		if (type == typeof(bool)) return cell == "1" || cell.Equals("true", StringComparison.OrdinalIgnoreCase);
		if (type.IsEnum)
		{
			if (cell.Length == 0) return Activator.CreateInstance(type);
			return long.TryParse(cell, out var n) ? Enum.ToObject(type, n) : Enum.Parse(type, cell, true);
		}
		if (type.IsPrimitive || type == typeof(decimal))
		{
			if (cell.Length == 0) return Activator.CreateInstance(type);
			return Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
		}
		if (type == typeof(DateTime)) return cell.Length == 0 ? default(DateTime) : DateTime.Parse(cell, CultureInfo.InvariantCulture);
		if (type.IsValueType || type.IsClass && cell.Length > 0 && type.GetConstructor(Type.EmptyTypes) != null)
		{
			// a value of number fields (a colour, a vector, a class such as an item and its count): the parts split at ',' fill the fields in order
			var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
			var parts = cell.Length == 0 ? new string[0] : cell.Split(',');
			object value = Activator.CreateInstance(type);
			for (int i = 0; i < fields.Length && i < parts.Length; i++)
			{
				if (!fields[i].FieldType.IsPrimitive) return null;
				fields[i].SetValue(value, Convert.ChangeType(parts[i].Trim(), fields[i].FieldType, CultureInfo.InvariantCulture));
			}
			return value;
		}
		return null;
	}
}

public class DatTable<T> : DatTableBase where T : new()
{
	public T[] elements = new T[0];
	protected readonly List<string[]> rows = new List<string[]>();

	public DatTable() : this(null) { }

	public DatTable(string fileName) : base(fileName)
	{
		if (FileName == null) FileName = GetType().Name;
	}

	public override void Load(string text)
	{
		Clear();
		elements = ReadRows<T>(text, rows).ToArray();
		OnLoaded();
	}

	/// <summary>Called after the rows are read; a table that keeps lookups builds them here.</summary>
	protected virtual void OnLoaded() { }

	public void Clear()
	{
		elements = new T[0];
		rows.Clear();
	}

	public void dispose() { Clear(); }

	public void Dispose() { Clear(); }

	public int Count { get { return elements.Length; } }

	/// <summary>Index of the first row whose leading columns equal the keys, or -1.</summary>
	protected int FindRowIndex(params object[] keys)
	{
		for (int i = 0; i < rows.Count; i++)
		{
			if (Matches(rows[i], keys)) return i;
		}
		return -1;
	}

	protected T FindRow(params object[] keys)
	{
		int i = FindRowIndex(keys);
		return i < 0 ? default(T) : elements[i];
	}

	protected List<T> FindRows(params object[] keys)
	{
		var result = new List<T>();
		for (int i = 0; i < rows.Count; i++)
		{
			if (Matches(rows[i], keys)) result.Add(elements[i]);
		}
		return result;
	}

	static bool Matches(string[] row, object[] keys)
	{
		if (keys.Length > row.Length) return false;
		for (int k = 0; k < keys.Length; k++)
		{
			var cell = row[k].Trim();
			var key = KeyText(keys[k]);
			if (cell == key) continue;
			// an enum column may be written by name
			if (keys[k] is Enum && string.Equals(cell, keys[k].ToString(), StringComparison.OrdinalIgnoreCase)) continue;
			return false;
		}
		return true;
	}
}
