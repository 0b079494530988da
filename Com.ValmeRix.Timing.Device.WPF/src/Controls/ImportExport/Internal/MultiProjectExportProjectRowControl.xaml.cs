/*
 * One row in a multi-project list. It wraps a project file selector and a delete image, and
 * re-raises selector changes as ProjectUpdated and delete clicks as ProjectDeleted, so the parent
 * list can refresh or remove the row.
 */
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport.Internal
{
	/// <summary>
	/// Interaction logic for MultiProjectExportProjectRowControl.xaml
	/// </summary>
	public partial class MultiProjectExportProjectRowControl : UserControl
	{
		public MultiProjectExportProjectRowControl()
		{
			this.InitializeComponent();
		}

		public event EventHandler ProjectUpdated;
		public event EventHandler ProjectDeleted;

		public string Filename { 
			get {
				// Returns an empty string rather than null when nothing is selected, so callers
				// can test with IsNullOrEmpty.
				if(this.Project_Selector.Project_Info == null) return "";
				return this.Project_Selector.Project_Info.Filename;
			}
			set {
				this.Project_Selector.Select(value, false);
			}
		}

		private void Image_Delete_MouseUp(object sender, MouseButtonEventArgs e)
		{
			this.OnProjectDeleted();
		}

        private void Project_Selector_SelectionChanged(object sender, ProjectFileSelectControl.SelectionChangedEventArgs e)
        {
            this.OnProjectUpdated();
        }

        protected virtual void OnProjectDeleted()
		{
			// The sender is this row, which the parent casts back to find the row to remove.
			this.ProjectDeleted?.Invoke(this, new EventArgs());
		}
		protected virtual void OnProjectUpdated()
		{
			this.ProjectUpdated?.Invoke(this, new EventArgs());
		}
	}
}
