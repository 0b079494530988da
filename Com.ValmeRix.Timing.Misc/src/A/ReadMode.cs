/*
 * Auto is 0 and the default; XmlFileSerializer acts differently only on Plain.
 */
namespace A
{
	public enum ReadMode
	{
		Auto,
		Encrypted,
		Plain
	}
}
