// Stand-in for DevExpress.Xpf.Docking and DevExpress.Xpf.Bars (DevExpress WPF docking and menus):
// panels are content controls, the layout manager keeps them and saves or restores which are shown,
// bar items are menu items.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace DevExpress.Xpf.Docking
{
	public abstract class BaseLayoutItem : HeaderedContentControl
	{
		/// <summary>
		/// These Allow flags and ShowCloseButton are stored only, since this stub has no dragging,
		/// floating, docking or close buttons for them to govern.
		/// </summary>
		public bool AllowMove { get; set; } = true;
		public bool AllowRename { get; set; } = true;
		public bool AllowFloat { get; set; } = true;
		public bool AllowDrag { get; set; } = true;
		public bool AllowDock { get; set; } = true;
		public bool AllowClose { get; set; } = true;
		public bool AllowHide { get; set; } = true;
		public bool ShowCloseButton { get; set; } = true;
		public object Caption { get => Header; set => Header = value; }
		public bool IsClosed { get; internal set; }
		public bool IsHidden { get; internal set; }
		public bool IsAutoHidden { get; set; }
		public GridLength ItemWidth { get => new GridLength(double.IsNaN(Width) ? 1 : Width, double.IsNaN(Width) ? GridUnitType.Star : GridUnitType.Pixel); set => Width = value.IsAbsolute ? value.Value : double.NaN; }
		public GridLength ItemHeight { get => new GridLength(double.IsNaN(Height) ? 1 : Height, double.IsNaN(Height) ? GridUnitType.Star : GridUnitType.Pixel); set => Height = value.IsAbsolute ? value.Value : double.NaN; }
	}

	public class LayoutPanel : BaseLayoutItem { }
	public class DocumentPanel : LayoutPanel { }

	/// <summary>Lays its items out in a row or a column.</summary>
	[System.Windows.Markup.ContentProperty("Items")]
	public class LayoutGroup : BaseLayoutItem
	{
		readonly StackPanel panel = new StackPanel();
		public LayoutGroup() { Content = panel; }
		public Orientation Orientation { get => panel.Orientation; set => panel.Orientation = value; }
		public UIElementCollection Items => panel.Children;
	}

	/// <summary>Shows its panels as tabs.</summary>
	[System.Windows.Markup.ContentProperty("Items")]
	public class DocumentGroup : BaseLayoutItem
	{
		readonly TabControl tabs = new TabControl();
		public DocumentGroup()
		{
			Content = tabs;
			Items.CollectionChanged += (sender, e) =>
			{
				tabs.Items.Clear();
				foreach (var item in Items)
					tabs.Items.Add(item);
			};
			tabs.SelectionChanged += (sender, e) =>
			{
				if (e.OriginalSource == tabs)
					SelectedItemChanged?.Invoke(this, new Base.SelectedItemChangedEventArgs(e.AddedItems.Count > 0 ? e.AddedItems[0] : null, e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null));
			};
		}
		/// <summary>The group's panels, shown as its tabs in this order.</summary>
		public BaseLayoutItemCollection Items { get; } = new BaseLayoutItemCollection();
		public void Add(BaseLayoutItem item) { Items.Add(item); }
		public void Clear() { Items.Clear(); }
		public int SelectedTabIndex { get => tabs.SelectedIndex; set => tabs.SelectedIndex = value; }
		public BaseLayoutItem SelectedItem => tabs.SelectedItem as BaseLayoutItem;
		/// <summary>Raised when another tab is selected.</summary>
		public event Base.SelectedItemChangedEventHandler SelectedItemChanged;
	}

	public class TabbedGroup : DocumentGroup { }

	public class BaseLayoutItemCollection : ObservableCollection<BaseLayoutItem> { }

	public class DockController
	{
		/// <summary>
		/// Close only collapses the panel and marks it closed, leaving it where it was. DevExpress
		/// takes a closed panel out of the layout and into its closed-panels list.
		/// </summary>
		public void Close(BaseLayoutItem item) { item.IsClosed = true; item.Visibility = Visibility.Collapsed; }
		public void Hide(BaseLayoutItem item) { item.IsHidden = true; item.Visibility = Visibility.Collapsed; }
		public void Restore(BaseLayoutItem item) { item.IsClosed = item.IsHidden = false; item.Visibility = Visibility.Visible; }
		public void Activate(BaseLayoutItem item) { Restore(item); item.Focus(); }
	}

	public class DockLayoutManager : ContentControl
	{
		public DockController DockController { get; } = new DockController();

		IEnumerable<BaseLayoutItem> Items() => Descendants(this).OfType<BaseLayoutItem>().Where(i => !string.IsNullOrEmpty(i.Name));

		static IEnumerable<DependencyObject> Descendants(DependencyObject d)
		{
			foreach (var c in LogicalTreeHelper.GetChildren(d).OfType<DependencyObject>())
			{
				yield return c;
				foreach (var x in Descendants(c))
					yield return x;
			}
		}

		/// <summary>Writes each named panel's shown state and size.</summary>
		public void SaveLayoutToXml(string path)
		{
			// The file is this stub's own small XML, holding the name, visibility and size of each
			// named item. It is not the DevExpress layout format, so layouts saved by one cannot
			// be restored by the other.
			new XElement("Layout", Items().Select(i => new XElement("Item", new XAttribute("Name", i.Name),
				new XAttribute("Visible", i.Visibility == Visibility.Visible), new XAttribute("Width", i.Width), new XAttribute("Height", i.Height)))).Save(path);
		}

		public void RestoreLayoutFromXml(string path)
		{
			var saved = XElement.Load(path).Elements("Item").ToDictionary(e => (string)e.Attribute("Name"));
			foreach (var i in Items())
				if (saved.TryGetValue(i.Name, out var e))
				{
					i.Visibility = (bool)e.Attribute("Visible") ? Visibility.Visible : Visibility.Collapsed;
					i.Width = (double)e.Attribute("Width");
					i.Height = (double)e.Attribute("Height");
				}
		}
	}

	public static class LayoutItemsHelper
	{
		public static DockLayoutManager GetDockLayoutManager(DependencyObject item)
		{
			for (var d = item; d != null; d = LogicalTreeHelper.GetParent(d))
				if (d is DockLayoutManager m)
					return m;
			return null;
		}
	}
}

namespace DevExpress.Xpf.Bars
{
	public class ItemClickEventArgs : RoutedEventArgs
	{
		public ItemClickEventArgs(BarItem item) { Item = item; }
		public BarItem Item { get; }
	}
	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	public class BarItem : MenuItem
	{
		public object Content { get => Header; set => Header = value; }
		/// <summary>Whether the item is shown (DevExpress sets it; WPF's own IsVisible is read-only).</summary>
		public new bool IsVisible { get => Visibility == Visibility.Visible; set => Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
		public event ItemClickEventHandler ItemClick;
		protected override void OnClick()
		{
			base.OnClick();
			ItemClick?.Invoke(this, new ItemClickEventArgs(this));
		}
	}

	public class BarButtonItem : BarItem { }
	public class BarCheckItem : BarItem { }
	public class BarEditItem : BarItem
	{
		public DevExpress.Xpf.Editors.Settings.BaseEditSettings EditSettings { get; set; }
		public object EditValue { get; set; }
	}

	public enum BarItemAutoSizeMode { None, Content, Fill }

	/// <summary>A text shown in a status bar.</summary>
	public class BarStaticItem : BarItem
	{
		public bool ShowBorder { get; set; } = true;
		public BarItemAutoSizeMode AutoSizeMode { get; set; }
	}

	public class BarItemLinkSeparator : Separator { }

	public class BarSubItem : BarItem
	{
		/// <summary>Separators go into ItemLinks and show among the items.</summary>
		public ItemCollection ItemLinks => Items;
	}

	/// <summary>A place in a bar for the manager's item of that name.</summary>
	public class BarItemLink : FrameworkContentElement
	{
		public string BarItemName { get; set; }
	}
	public class BarSubItemLink : BarItemLink { }
	public class BarStaticItemLink : BarItemLink { }

	public enum BarContainerType { None, Top, Left, Right, Bottom, Floating }

	public class BarDockInfo : FrameworkContentElement
	{
		public BarContainerType ContainerType { get; set; } = BarContainerType.Top;
	}

	[System.Windows.Markup.ContentProperty("ItemLinks")]
	public class Bar : FrameworkContentElement
	{
		public bool IsMainMenu { get; set; }
		public bool IsStatusBar { get; set; }
		public BarDockInfo DockInfo { get; set; } = new BarDockInfo();
		public List<BarItemLink> ItemLinks { get; } = new List<BarItemLink>();
	}

	/// <summary>
	/// Holds the menu and status items and the bars that show them around its content: a main-menu bar
	/// becomes a Menu, a status bar a StatusBar, each placed at its dock side.
	/// </summary>
	[System.Windows.Markup.ContentProperty("Child")]
	public class BarManager : ContentControl
	{
		readonly DockPanel panel = new DockPanel();
		UIElement _child;

		public BarManager()
		{
			base.Content = panel;
			Loaded += (s, e) => Build();
		}

		public ObservableCollection<BarItem> Items { get; } = new ObservableCollection<BarItem>();
		public ObservableCollection<Bar> Bars { get; } = new ObservableCollection<Bar>();

		public UIElement Child
		{
			get => _child;
			set { _child = value; Build(); }
		}

		void Build()
		{
			panel.Children.Clear();
			foreach (var bar in Bars)
			{
				ItemsControl host = bar.IsStatusBar ? (ItemsControl)new System.Windows.Controls.Primitives.StatusBar() : new Menu();
				foreach (var link in bar.ItemLinks)
				{
					var item = Items.FirstOrDefault(i => i.Name == link.BarItemName);
					if (item == null)
						continue;
					if (item.Parent is ItemsControl old)
						old.Items.Remove(item);
					host.Items.Add(item);
				}
				switch (bar.DockInfo.ContainerType)
				{
					case BarContainerType.Bottom: DockPanel.SetDock(host, Dock.Bottom); break;
					case BarContainerType.Left: DockPanel.SetDock(host, Dock.Left); break;
					case BarContainerType.Right: DockPanel.SetDock(host, Dock.Right); break;
					default: DockPanel.SetDock(host, Dock.Top); break;
				}
				panel.Children.Add(host);
			}
			if (_child != null)
			{
				if (LogicalTreeHelper.GetParent(_child) is Panel p)
					p.Children.Remove(_child);
				panel.Children.Add(_child);
			}
		}

		/// <summary>
		/// This writes an empty Bars element, and the matching restore loads the file and discards
		/// it. DevExpress saves and restores the bar customizations.
		/// </summary>
		public void SaveLayoutToXml(string path) => new XElement("Bars").Save(path);
		public void RestoreLayoutFromXml(string path) => XElement.Load(path);
	}

	/// <summary>A context-menu customization that removes the named element.</summary>
	public class RemoveAction
	{
		/// <summary>
		/// Nothing here reads ElementName, so the action has no effect. DevExpress removes the
		/// named element from the context menu.
		/// </summary>
		public string ElementName { get; set; }
	}
}
