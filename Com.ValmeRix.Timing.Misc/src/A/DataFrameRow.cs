/*
 * Holds one keyed row whose named values live in a UZ. Two rows are equal when their Key and the
 * YV.J result over their Variables match, and the hash is built from the same two parts.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace A
{
	public class DataFrameRow
	{
		public string											Key				;
		public UZ												Variables		= new UZ();


		public DataFrameRow()
		{}
		public DataFrameRow(string id,params string[] cols)
		{
			Key = id;
			Variables.OX(cols);
		}





		public void Add							( 	string 	name
												, 	params object[]
												 		m
											    )
		{	
			Variables.JX(name,m);
		}


		/// <summary>
		/// Key must be non-null here. The two hashes are concatenated as text and the string is
		/// hashed again.
		/// </summary>
		public override int GetHashCode()
		{
			var h = Key.GetHashCode().ToString();
			var ra = YV.J((IEnumerable)Variables,LN.H(5004)).GetHashCode().ToString();

			return (h+LN.H(933)+ra).GetHashCode();
		}

		public override bool Equals(object obj)
		{
			var i = obj as DataFrameRow;
			if (i==null)
				return false;

			// Equality compares the Key and the joined variable text.
			return i.Key == Key && object.Equals(YV.J((IEnumerable)i.Variables,LN.H(5004)), YV.J((IEnumerable)Variables,LN.H(5004)));
		}
	}
}
