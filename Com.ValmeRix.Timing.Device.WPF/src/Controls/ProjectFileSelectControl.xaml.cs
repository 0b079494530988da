namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	using Com.ValmeRix.Timing.Device.Data;
	using Com.ValmeRix.Timing.Device.WPF.Misc;
	using Com.ValmeRix.Timing.Misc;
	using DevExpress.Mvvm;
	using System;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using System.Threading.Tasks;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;

	/// <summary>
	/// Interaction logic for ProjectFileSelectControl.xaml
	/// </summary>
	public partial class ProjectFileSelectControl : UserControl
	{
		/////////////////////////////////////////////////////////////////////////////
		// Event
		
		/// <summary>
		/// Optional event object for SelectionChanged.
		/// </summary>
		public class SelectionChangedEventArgs : EventArgs
		{
			/// <summary>
			/// Provide the updated values at the time of the selection change.
			/// </summary>
			public OpenDesignResult Project_Info;
		}

		public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

		/////////////////////////////////////////////////////////////////////////////
		// Members

		// Bound object property
		GetPropertySet mBound;

		// We're changing the bound object ourselves
		int mBound_Object_Change_In_Progress;

		/////////////////////////////////////////////////////////////////////////////
		// Construction

		public ProjectFileSelectControl()
		{
			InitializeComponent();
			// The caption is copied by hand because the change callback does not run for the
			// default value.
			Button_Select.Content = Caption_For_Button;
			// Applies the default placement, since the change callback never runs for the default
			// either.
			Update_Button_Placement();
		}

		/////////////////////////////////////////////////////////////////////////////
		// Dependency Properties

		public OpenDesignResult Project_Info { get; private set; } = null;

		/// <summary>
		/// Caption shown in the button.
		/// </summary>
		[Description("Caption for the button")]
		[Category("ValmeRix")]
		public string Caption_For_Button
		{
			get { return (string)GetValue(Caption_For_Button_Property); }
			set { SetValue(Caption_For_Button_Property, value); }
		}
		public static DependencyProperty Caption_For_Button_Property = DependencyProperty.Register("Caption_For_Button", typeof(string), typeof(ProjectFileSelectControl),
				new FrameworkPropertyMetadata("Project...", (d,e)=>((ProjectFileSelectControl)d).On_Caption_For_Button_Changed(e)));
		static string Default_Caption_For_Button = "Project...";

		public enum ButtonPlacement
		{
			Left,
			Right
		}

		/// <summary>
		/// Control where the Select button is placed relative to the project filename.
		/// </summary>
		[Description("Where to place the select button.")]
		[Category("ValmeRix")]
		public ButtonPlacement Button_Placement
		{
			get { return (ButtonPlacement)GetValue(Button_Placement_Property); }
			set { SetValue(Button_Placement_Property, value); }
		}
		public static DependencyProperty Button_Placement_Property = DependencyProperty.Register("Button_Placement", typeof(ButtonPlacement), typeof(ProjectFileSelectControl),
			new FrameworkPropertyMetadata(ButtonPlacement.Right, (d, e) => ((ProjectFileSelectControl)d).On_Button_Placement_Changed(e)));

		/// <summary>
		/// Control whether to parse and load the project file that is selected.
		/// </summary>
		[Category("ValmeRix")]
		[Description("Whether to de-serialize the project file that is selected when selected by user or via Select() method.")]
		public bool Restore_Project_On_Load_Or_Select
		{
			get { return (bool)GetValue(Restore_Project_On_Load_Or_Select_Property); }
			set { SetValue(Restore_Project_On_Load_Or_Select_Property, value); }
		}
		public static DependencyProperty Restore_Project_On_Load_Or_Select_Property = DependencyProperty.Register("Restore_Project_On_Load_Or_Select", typeof(bool), typeof(ProjectFileSelectControl),
			new FrameworkPropertyMetadata(true));

		
		/////////////////////////////////////////////////////////////////////////////
		// Public methods

		/// <summary>
		/// When the button is clicked, this is called.
		/// Prompts User to pick a project file.
		/// </summary>
		public async Task<OpenProjectResult> Prompt ()
		{
			var result = await TimingUIUtils.Open_Project(Restore_Project_On_Load_Or_Select);
			// On any result other than SUCCESS the displayed path, bound property and Project_Info
			// are left unchanged and no event is raised.
			if (result.Result == Com.ValmeRix.Timing.WPF.Misc.OpenFileResultID.Opened)
			{
				Set_Filename(result.Filename);
				if (mBound != null)
				{
					// A counter rather than a flag, so nested changes are still suppressed until
					// the outermost one ends; Bound_Member_PropertyChanged ignores the echo while
					// it is above zero.
					++mBound_Object_Change_In_Progress;
					mBound.Set(result.Filename);
					--mBound_Object_Change_In_Progress;
				}
				// Project_Info is set before the event so listeners read the new value.
				Project_Info = result;
				OnSelectionChanged();
			}

			//provides note the return is not just the waiting of the async, but also the processing of the result
			return result;
		}

		/// <summary>
		/// <see cref="Restore_Project_On_Load_Or_Select"/>=<see langword="false"/>, we need to explicitly call this.
		/// </summary>
		public async Task Select(string pathname, bool force_load_now = false)
		{
			// Nothing to do on null or empty strings
			if (string.IsNullOrEmpty(pathname))
			{
				// An empty or null path clears the selection and still notifies listeners.
				Project_Info = null;
				Set_Filename("");
				OnSelectionChanged();
				return;
			}

			OpenDesignResult ret = new OpenDesignResult();

			// Reset the info
			ret.Filename = pathname;

			// This generates an error, but controlled
			Exception e = null;
			// With loading off and not forced, only the filename is recorded; Project and Design
			// stay unset.
			if (Restore_Project_On_Load_Or_Select || force_load_now)
			{
				e = await Com.ValmeRix.Timing.WPF.Misc.WindowAsyncUtils.Run_With_Catch("Opening project file \'" + pathname + "\' ",
					() =>
				{
					// Get the project
					ret.Project = XmlSerializableClass<TimingProject>.Deserialize(pathname);
					// Only the first device of the project is used as the design; a project with
					// no devices fails here and is reported by the catch wrapper.
					ret.Design = (ISingleDeviceDesign)ret.Project.Devices[0];
				});
			}
		
			// Only update when no error occured
			if (e == null)
			{
				// If loading failed, the previous selection, path and Project_Info are kept and no
				// event is raised.
				Project_Info = ret;
				Set_Filename(ret.Filename);
				OnSelectionChanged();
			}
		}

		public async Task Bind (object obj, string property, bool force_load_now = false)
		{
			// The earlier binding is disposed first so the old object stops calling
			// Bound_Member_PropertyChanged.
			if (mBound != null)
				mBound.Dispose();
			mBound = new GetPropertySet(obj, property, Bound_Member_PropertyChanged);
			// Binding immediately shows, and optionally loads, the file named by the bound
			// property's current value.
			await Select((string)mBound.Get(), force_load_now);
		}

		/////////////////////////////////////////////////////////////////////////////
		// Protected methods

		protected void On_Caption_For_Button_Changed(DependencyPropertyChangedEventArgs e)
		{
			Button_Select.Content = Caption_For_Button;
		}

		/// <summary>
		/// Called when the select button is pressed.
		/// </summary>
		async void Button_Select_Click(object sender, RoutedEventArgs e)
		{
			await Prompt();
		}

		protected void On_Button_Placement_Changed (DependencyPropertyChangedEventArgs e)
		{
			Update_Button_Placement();
		}

		async void Bound_Member_PropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			// We're causing the change, so we're aware
			if (mBound_Object_Change_In_Progress > 0)
				return;

			// A change made elsewhere to the bound property reselects the new path, loading it if
			// Restore_Project_On_Load_Or_Select is set.
			await Select((string)mBound.Get());
		}

		/// <summary>
		/// Raises the SelectionChanged event with the current project info.
		/// </summary>
		protected virtual void OnSelectionChanged()
		{
			if (SelectionChanged != null)
			{
				SelectionChangedEventArgs e = new SelectionChangedEventArgs();
				e.Project_Info = Project_Info;
				SelectionChanged(this, e);
			}
		}

		//////////////////////////////////////////////////////////////////

		void Update_Button_Placement ()
		{
			// The button and the text box swap columns, and the star width follows the text box so
			// the path takes the spare space.
			if (Button_Placement == ButtonPlacement.Left)
			{
				Grid.SetColumn(Button_Select, 0);
				Grid.SetColumn(mFilenameTextEdit, 2);
				Com.ValmeRix.Timing.WPF.Misc.UIUtils.Set_Grid_Col_Width(Layout_Root, 0, "Auto");
				Com.ValmeRix.Timing.WPF.Misc.UIUtils.Set_Grid_Col_Width(Layout_Root, 2, "*");
			}
			else
			{
				Grid.SetColumn(Button_Select, 2);
				Grid.SetColumn(mFilenameTextEdit, 0);
				Com.ValmeRix.Timing.WPF.Misc.UIUtils.Set_Grid_Col_Width(Layout_Root, 0, "*");
				Com.ValmeRix.Timing.WPF.Misc.UIUtils.Set_Grid_Col_Width(Layout_Root, 2, "Auto");
			}
		}

		/////////////////////////////////////////////////////////////////////////////
		// Private methods

		void Set_Filename (string filename)
		{
			// Show the filename
			mFilenameTextEdit.Text = filename;

			// Scroll to the end of the filename
			Com.ValmeRix.Timing.WPF.Misc.UIUtils.Scroll_To_End(mFilenameTextEdit, Button_Select);
		}
	}
}
