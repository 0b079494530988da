/*
 * Wraps a data object of type T so a WPF ListView can show its public members as columns.
 * Initialize_ListView builds a GridView from one representative item's layout, while
 * Describe_Layout gives one cell per cached member, each reading its value by reflection from Data
 * only when invoked.
 */
using System.Collections.Generic;
using System.Reflection;
using System;
using System.Windows.Data;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.WPF.Inline
{
	
	public class PelsaRelViewItem<T> : LayoutProvider
	{
		
		public readonly T Data;

		public PelsaRelViewItem(T data)
		{
			this.Data = data;
		}
		
		/// <summary>
		/// Member list is built once per closed type T and shared by every item of that type.
		/// </summary>
		static readonly Lazy<List<MemberInfo>> Reflection_Cache = new Lazy<List<MemberInfo>>(Get_Public_Members<T>);
		
		public static void Initialize_ListView<ListViewItemType>(ListView listview, ListViewItemType representative_item) where ListViewItemType : PelsaRelViewItem<T>
		{
			// A null list view or item leaves the view unchanged.
			if (listview == null || representative_item == null)
				return;
			var gv = new GridView();
			// Layout comes from one representative item; every row is assumed to share its
			// columns.
			var layout = representative_item.Describe_Layout();
			if (layout != null)
			{
				foreach (var item in layout)
				{
					var col = new GridViewColumn();
					col.Header = item.Column_Name;
					if (item.Data_Template != null)
						col.CellTemplate = item.Data_Template;
					else
						col.DisplayMemberBinding = new Binding(string.Format("[{0}]", item.Column_Name));
					gv.Columns.Add(col);
				}
			}
			listview.View = gv;
		}
		
		protected override List<LayoutProvider.Cell> Describe_Layout()
		{
			var list = new List<LayoutProvider.Cell>();
			foreach (var member in Reflection_Cache.Value)
				list.Add(new LayoutProvider.Cell(
					true,
					member.Name,
					null,
					() => _Resolve_From_Member(member)
				));
			return list;
		}
		
		object _Resolve_From_Member(MemberInfo member)
		{
			object result = null;
			// A null Data or member yields null instead of calling InvokeMember.
			if (Data != null && member != null)
				result = typeof(T).InvokeMember(member.Name, BindingFlags.GetProperty | BindingFlags.GetField | BindingFlags.Public | BindingFlags.Instance, null, Data, null);
			return result;
		}
	}
}
