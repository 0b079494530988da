/*
 * Settable ulong Minimum and Maximum plus int Min_Num_Bytes and Max_Num_Bytes.
 */
namespace A
{
	public interface IValueRange
	{
		ulong Minimum
		{
			get;
			set;
		}

		ulong Maximum
		{
			get;
			set;
		}

		int Min_Num_Bytes
		{
			get;
			set;
		}

		int Max_Num_Bytes
		{
			get;
			set;
		}
	}
}
