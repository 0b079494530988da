/*
 * Adds a lazy Rows extension to FlexCel's XlsFile that yields each sheet row as a list of cell
 * values using 1-based indexes; a column count T of -1 takes the count from ColCountOnlyData.
 */
using System.Collections;
using System.Collections.Generic;

using FlexCel.Core;
using FlexCel.XlsAdapter;


namespace A
{
    public static class Excel_Extensions
	{

		public static IEnumerable<IList<object>>	Rows	( this XlsFile						u
		                                          		, int							T	= -1
		                                          		)
		{

			var r	= u.RowCount;
			var c	= T;
			if (c == -1) c = u.ColCountOnlyData;
			
			for (int i=1;i<=r;i++)
			{
				var l	= new List<object>();
				for (int j=1;j<=c;j++)
				{
					var v	= u.GetCellValue(i,j);
					l.Add(v);
				}

				yield return l;
			}

		}
	}
}
