// Stand-in for DevExpress.Xpf.Core, DevExpress.Xpf.Editors.Settings, DevExpress.Xpf.LayoutControl,
// DevExpress.Mvvm and DevExpress.Data (DevExpress WPF): the members the code uses.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
	public class DXTabControl : TabControl { }
	public class ThemedBorder : Border { }
	public class ThemedTextBlockForAppBackground : TextBlock { }
	public class DXTabItem : TabItem { }

	/// <summary>Themes are not loaded by the stand-in: the name is kept, WPF's own look is used.</summary>
	public static class ThemeManager
	{
		public static string ApplicationThemeName { get; set; }
		/// <summary>The theme a window shows in: kept by name only.</summary>
		public static void SetTheme(DependencyObject element, Theme theme) { SetThemeName(element, theme == null ? null : theme.Name); }
		public static readonly DependencyProperty ThemeNameProperty = DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager));
		public static void SetThemeName(DependencyObject element, string name) { element.SetValue(ThemeNameProperty, name); }
		public static string GetThemeName(DependencyObject element) { return (string)element.GetValue(ThemeNameProperty); }
	}

	/// <summary>A theme known by name; registering keeps it in the list of themes (its look is not loaded).</summary>
	public class Theme
	{
		public Theme(string name, string fullName, string category) { Name = name; FullName = fullName; Category = category; }
		public string Name { get; }
		public string FullName { get; }
		public string Category { get; }
		public string AssemblyName { get; set; }
		public static readonly System.Collections.Generic.List<Theme> Themes = new System.Collections.Generic.List<Theme>();
		public static void RegisterTheme(Theme theme) { if (!Themes.Contains(theme)) Themes.Add(theme); }
	}

	/// <summary>The members of an enum type as a combo box's items (the stand-in lists the values).</summary>
	public static class EnumHelper
	{
		public static IEnumerable GetEnumSource(Type enumType) { return Enum.GetValues(enumType); }
	}
}

namespace DevExpress.Xpf.Editors.Settings
{
	public abstract class BaseEditSettings : DependencyObject
	{
		public string DisplayFormat { get; set; }
		public string NullText { get; set; }
	}

	public class TextEditSettings : BaseEditSettings { }

	/// <summary>The kind of a list box editor: a plain list, or a list whose items are checked.</summary>
	public abstract class BaseListBoxEditStyleSettings : DependencyObject { }
	public class ListBoxEditStyleSettings : BaseListBoxEditStyleSettings { }
}

namespace DevExpress.Xpf.Editors
{
	public class CheckedListBoxEditStyleSettings : DevExpress.Xpf.Editors.Settings.BaseListBoxEditStyleSettings { }
}

namespace DevExpress.Xpf.Editors.Settings
{

	public class ComboBoxEditSettings : TextEditSettings
	{
		public IEnumerable ItemsSource { get; set; }
		public string DisplayMember { get; set; }
		public string ValueMember { get; set; }
		public bool IsTextEditable { get; set; } = true;
		public bool AllowRejectUnknownValues { get; set; }
	}

	public class CheckEditSettings : BaseEditSettings { }
}

namespace DevExpress.Xpf.LayoutControl
{
	public class GroupBox : System.Windows.Controls.GroupBox { }

	/// <summary>Resource keys of the docking colours that markup looks up.</summary>
	public static class DockingColors
	{
		public static readonly ComponentResourceKey BarLighterBorderColor = new ComponentResourceKey(typeof(DockingColors), "BarLighterBorderColor");
	}
}

// The files name these namespaces in using directives only; one type each keeps the namespace.
namespace DevExpress.Mvvm
{
	public abstract class BindableBase : System.ComponentModel.INotifyPropertyChanged
	{
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void RaisePropertyChanged(string name) => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
	}
}

namespace DevExpress.Data
{
	public enum ColumnSortOrder { None, Ascending, Descending }
	public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}

namespace DevExpress.Data.Filtering
{
	public abstract class CriteriaOperator { }
}
