/// <summary>
/// Gives the register setting name of a Si535xField: each member's name is its setting name.
/// </summary>
public class Si535xFieldName
{
	public static string GetSetting(Si535xField type)
	{
		return type.ToString();
	}
}
