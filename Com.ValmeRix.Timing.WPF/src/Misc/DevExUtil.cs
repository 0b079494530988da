/*
 * Static helpers for DevExpress WPF controls: apply a fixed application theme, feed items to a bar
 * combo box, bind or unbind a check editor, close dock panels, and add buttons and separators to a
 * bar sub-menu. Each helper works directly on the control passed in and keeps no state between
 * calls.
 */
namespace Com.ValmeRix.Timing.WPF.Misc
{
	using System.Collections;
	using System.Windows;
	using System.Windows.Data;
	using DevExpress.Xpf.Bars;
	using DevExpress.Xpf.Core;
	using DevExpress.Xpf.Docking;
	using DevExpress.Xpf.Editors;
	using DevExpress.Xpf.Editors.Settings;

	public static class DevExUtil
	{
		public static string[]			Themes = new string[]
		{
			@"Theme1"
			, @"DeepBlue"
			, @"Office2016Dark"
			, @"Office2016Colorful"
			, @"Office2016Black"
			, @"Office2013"
			, @"Office2013Light"
			, @"Office2013DarkGray"
			, @"MetropolisDark"
			, @"MetropolisLight"
			, @"LightGray"
		};

		public static void Set_Theme()
		{
			ThemeManager.ApplicationThemeName = "Office2016Dark";
		}

		/// <summary>
		/// The item's EditSettings must be a ComboBoxEditSettings; otherwise the as-cast gives null
		/// and the assignment throws NullReferenceException.
		/// </summary>
		public static void Bind_Bar_Combo_Box(BarEditItem bar_edit_item, IEnumerable data_source)
		{
			(bar_edit_item.EditSettings as ComboBoxEditSettings).ItemsSource = data_source;
		}

		/// <summary>
		/// A null source clears any IsChecked binding. Otherwise IsChecked follows the named
		/// property path on obj, and the new binding replaces any earlier one.
		/// </summary>
		public static void Bind_Check_Edit(CheckEdit check_edit, object obj, string property)
		{
			if(obj == null)
			{
                BindingOperations.ClearBinding(check_edit, CheckEdit.IsCheckedProperty);
			}
			else
			{
                Binding b = new Binding(property);
                b.Source = obj;

                check_edit.SetBinding(CheckEdit.IsCheckedProperty, b);
			}
		}

		/// <summary>
		/// Each item is closed through the manager's dock controller, in argument order. Passing no
		/// items does nothing.
		/// </summary>
		public static void Close_Panels(DockLayoutManager layout_manager, params BaseLayoutItem[] layout_items)
		{
			foreach(BaseLayoutItem layout_item in layout_items)
			{
				layout_manager.DockController.Close(layout_item);
			}
		}

		/// <summary>
		/// The button goes into the sub-menu's Items, while separators go into ItemLinks. The
		/// button is returned so the caller can attach handlers to it.
		/// </summary>
		public static BarButtonItem Add_Menu_Button(BarSubItem menu_to_add_to, string id, string caption)
		{
			BarButtonItem		result = new BarButtonItem()
			{
				Name = id, Content = caption
			};
			menu_to_add_to.Items.Add(result);

			return result;
		}

		public static void Add_Menu_Separator(BarSubItem menu_to_add_to)
		{
			menu_to_add_to.ItemLinks.Add(new BarItemLinkSeparator());
		}
	}
}
