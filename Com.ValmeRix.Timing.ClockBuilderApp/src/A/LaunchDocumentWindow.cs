using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace A;

/// <summary>
/// Interaction logic for LaunchDocumentWindow.xaml
/// </summary>
internal class LaunchDocumentWindow : Window, IComponentConnector
{
	internal StackPanel Panel_Links;

	private bool _contentLoaded;

	public BundledProject Slection { get; private set; }

	internal LaunchDocumentWindow(BundledProject[] projects)
	{
		InitializeComponent();
		base.Icon = SiApp.Engine.Icon;
		base.Title = GQ.ZZ(4638);
		BundledProject[] array = projects;
		for (int i = 0; i < array.Length; i++)
		{
			BundledProject project = array[i];
			HyperlinkControl element = new HyperlinkControl
			{
				Text = project.Long_Descr,
				FontSize = 13.0,
				Margin = new Thickness(0.0, 0.0, 0.0, 10.0)
			};
			element.BeforeNavigate += (sender, e) =>
			{
				Slection = project;
				Close();
			};
			Panel_Links.Children.Add(element);
		}
	}

	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[DebuggerNonUserCode]
	public void InitializeComponent()
	{
		if (!_contentLoaded)
		{
			_contentLoaded = true;
			Uri resourceLocator = new Uri(GQ.ZZ(4452), UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	void IComponentConnector.Connect(int connectionId, object target)
	{
		if (connectionId == 1)
		{
			Panel_Links = (StackPanel)target;
		}
		else
		{
			_contentLoaded = true;
		}
	}
}
