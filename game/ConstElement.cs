/// <summary>One named constant of ConstData.</summary>
public class ConstElement
{
	public string const_name;
	public string[] value = new string[0];
}
