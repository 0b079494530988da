/*
 * Builds the same column layout in both the list grid and the header grid of a
 * ScrollableGridWithHeader, so the two grids line up column for column.
 */
using System.Linq;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
namespace Com.ValmeRix.Timing.WPF.Misc
{
	public class DynamicScrollableGridHelper<TColID>
		where TColID : struct
	{
		public class Options
		{
			public ScrollableGridWithHeader Control ;
			public Column[] Columns ;
		}
		private readonly Options _options;
		public class Column
		{
			public TColID ID ;
			public string Width ;
			public string Header;
			/// <summary>
			/// Unboxes the ID, so TColID must be int or an int-based enum; any other struct throws
			/// InvalidCastException.
			/// </summary>
			public int Index => (int)(object)ID;
		}
		public DynamicScrollableGridHelper( Options opts )
		{
			this._options = opts;
			// For column IDs 0 and 2, three columns go into each grid, and index 1 gets 50*. An
			// empty Columns array makes Last throw.
			int last = opts.Columns.OrderBy( x=>x.Index).Last( ).Index;
			for( int i=0;i<=last;i++)
			{
				//	indexes without a column definition get a default width
				var column = opts.Columns.FirstOrDefault(x=>x.Index==i);
				foreach ( Grid grid in new Grid[]{opts.Control.List, opts.Control.Header})
				{
					if (column == null)
					{
						grid.Add_Col("50*");
					}
					else
					{
						grid.Add_Col( column.Width );
					}
				}
			}
		}
	}
}
