// Stand-in for DevExpress.Xpf.PropertyGrid (DevExpress WPF property grid): a list of the selected
// object's properties, with the definition, view and row types that the code extends.
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.PropertyGrid
{
	public enum DescriptionLocation { None, ToolTip, Panel, ToolTipAndPanel }

	public class PropertyDefinitionBase : FrameworkContentElement { }

	public enum TypeMatchMode { Direct, Extended }

	public class PropertyDefinition : PropertyDefinitionBase
	{
		public TypeMatchMode TypeMatchMode { get; set; }
		/// <summary>Lets a definition adjust the row of a property it matches.</summary>
		protected virtual void MergeDefaultProperties(RowData data) { }
		public string Path { get; set; }
		public System.Type Type { get; set; }
		public DevExpress.Xpf.Editors.Settings.BaseEditSettings EditSettings { get; set; }
		public bool IsReadOnly { get; set; }
		public string Header { get; set; }
		public string Description { get; set; }
	}

	public class RowData
	{
		public int Level { get; set; }
		public System.Type ValueType { get; set; }
		public string FullPath { get; set; }
		public object Value { get; set; }
	}

	public class RowControl : ContentControl
	{
		public RowData RowData { get; set; }
		public double ActualIndent { get; set; }
		public double ExpandButtonWidth { get; set; } = 16;
		public bool IsCategory { get; set; }
		protected virtual void UpdateActualIndent() { ActualIndent = (RowData?.Level ?? 0) * ExpandButtonWidth; }
	}

	public class PropertyGridView : ItemsControl
	{
		protected override DependencyObject GetContainerForItemOverride() => new RowControl();
	}

	[System.Windows.Markup.ContentProperty("PropertyDefinitions")]
	public class PropertyGridControl : ContentControl
	{
		/// <summary>The definitions declared in markup; the stand-in lists every property alike.</summary>
		public System.Collections.ObjectModel.ObservableCollection<PropertyDefinitionBase> PropertyDefinitions { get; } = new System.Collections.ObjectModel.ObservableCollection<PropertyDefinitionBase>();

		readonly DockPanel panel = new DockPanel();
		readonly PropertyGridView view;

		public PropertyGridControl()
		{
			view = CreatePropertyGridView();
			DockPanel.SetDock(SearchControl, Dock.Top);
			panel.Children.Add(SearchControl);
			panel.Children.Add(view);
			Content = panel;
		}

		public TextBox SearchControl { get; } = new TextBox();
		public DescriptionLocation ShowDescriptionIn { get; set; } = DescriptionLocation.Panel;
		public bool ShowCategories { get; set; } = true;
		public bool ShowSearchBox { get => SearchControl.Visibility == Visibility.Visible; set => SearchControl.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
		public bool ExpandCategoriesWhenSelectedObjectChanged { get; set; }

		object _selected;
		/// <summary>The object shown: one row per browsable property, "name: value".</summary>
		public object SelectedObject
		{
			get => _selected;
			set
			{
				_selected = value;
				view.ItemsSource = value == null ? null : TypeDescriptor.GetProperties(value).Cast<PropertyDescriptor>()
					.Where(p => p.IsBrowsable).Select(p => p.DisplayName + ": " + p.GetValue(value)).ToList();
			}
		}

		protected virtual PropertyGridView CreatePropertyGridView() => new PropertyGridView();

		public event System.EventHandler<CustomExpandEventArgs> CustomExpand;
		public event System.EventHandler<ValidateCellEventArgs> ValidateCell;
		public System.Collections.Generic.List<DevExpress.Xpf.Bars.RemoveAction> MenuCustomizations { get; } = new System.Collections.Generic.List<DevExpress.Xpf.Bars.RemoveAction>();
		/// <summary>How the search box shows matches; the stand-in's search box keeps the setting only.</summary>
		public PropertyGridFilterMode FilterMode { get; set; }
		/// <summary>The dotted path of the property row that has focus (the stand-in's rows are text: the path is kept).</summary>
		public string SelectedPropertyPath { get; set; }
		/// <summary>Re-reads the shown object's values.</summary>
		public void InvalidateData() { SelectedObject = _selected; }
		/// <summary>Sets the property at the dotted path below the shown object; returns the exception, if any.</summary>
		public System.Exception SetRowValueByRowPath(string path, object value)
		{
			try
			{
				object target = _selected;
				string[] names = path.Split('.');
				for (int i = 0; i < names.Length - 1; i++) target = TypeDescriptor.GetProperties(target)[names[i]].GetValue(target);
				TypeDescriptor.GetProperties(target)[names[names.Length - 1]].SetValue(target, value);
				InvalidateData();
				return null;
			}
			catch (System.Exception ex) { return ex; }
		}
	}

	[System.Flags]
	public enum PropertyGridFilterMode { Filter = 0, HighlightMatch = 1, VerticalExpand = 2 }

	public class RowDataInfo { public string FullPath { get; set; } }

	public class CustomExpandEventArgs : System.EventArgs
	{
		public RowDataInfo Row { get; set; }
		public bool IsExpanded { get; set; }
		public bool Handled { get; set; }
	}

	public class ValidateCellEventArgs : System.EventArgs { }
}

// The files name this namespace in a using directive only; one type keeps the namespace.
namespace DevExpress.Mvvm.Native
{
	public static class NativeNamespace { }
}
