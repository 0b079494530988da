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

	public class PropertyGridControl : ContentControl
	{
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

		/// <summary>Sets the property at a dotted path under SelectedObject; returns the failure, or null.</summary>
		public System.Exception SetRowValueByRowPath(string rowPath, object value)
		{
			try
			{
				object target = _selected;
				var names = rowPath.Split('.');
				for (int i = 0; i < names.Length - 1; i++)
					target = TypeDescriptor.GetProperties(target)[names[i]].GetValue(target);
				TypeDescriptor.GetProperties(target)[names[names.Length - 1]].SetValue(target, value);
				SelectedObject = _selected;
				return null;
			}
			catch (System.Exception ex)
			{
				return ex;
			}
		}
	}
}
