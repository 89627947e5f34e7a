/*
 * LitJson support types: context states, delegate shapes for exporting and importing values,
 * member reflection metadata, and a factory for wrapper objects.
 */
namespace LitJson
{
	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
	internal delegate void ExporterFunc(object obj, JsonWriter writer);
	/// <summary>
	/// Generic public forms take typed values; the internal forms work on plain object.
	/// </summary>
	public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
	internal delegate object ImporterFunc(object input);
	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
	internal struct PropertyMetadata
	{
		public System.Reflection.MemberInfo Info;
		public bool IsField;
		public System.Type Type;
	}
	public delegate IJsonWrapper WrapperFactory();
}
