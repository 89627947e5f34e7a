/// <summary>Sizes in bytes of the values the binary stream writer writes.</summary>
public static class TypeSize
{
	public const int BYTE_SIZE = sizeof(byte);
	public const int CHAR_SIZE = sizeof(char);
	public const int SHORT_SIZE = sizeof(short);
	public const int INT_SIZE = sizeof(int);
	public const int LONG_SIZE = sizeof(long);
	public const int FLOAT_SIZE = sizeof(float);
	public const int DOUBLE_SIZE = sizeof(double);
}
