/// <summary>
/// The Si5340 register-field names that the LOL configuration reads. Chip data the code does not
/// hold: each name is blank, and a read by it fails with the reader's own message.
/// </summary>
public static class Si5340Field
{
	public static readonly FieldName HOLD_TIME = new FieldName("");

	public class FieldName
	{
		public readonly string ID;
		public FieldName(string id) { ID = id; }
	}
}
