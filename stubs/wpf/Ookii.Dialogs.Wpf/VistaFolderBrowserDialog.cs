// Stand-in for Ookii.Dialogs.Wpf.VistaFolderBrowserDialog: hands on to the Windows Forms folder browser.
using System.Windows;
using System.Windows.Interop;

namespace Ookii.Dialogs.Wpf
{
	public class VistaFolderBrowserDialog
	{
		public string Description { get; set; } = "";
		public bool UseDescriptionForTitle { get; set; }
		public string SelectedPath { get; set; } = "";
		public bool ShowNewFolderButton { get; set; } = true;

		public bool? ShowDialog() => ShowDialog(null);

		public bool? ShowDialog(Window owner)
		{
			using (var dlg = new System.Windows.Forms.FolderBrowserDialog())
			{
				// UseDescriptionForTitle is never read, so the description stays in the dialog
				// body, unlike Ookii, which then shows it as the title.
				dlg.Description = Description;
				dlg.SelectedPath = SelectedPath;
				dlg.ShowNewFolderButton = ShowNewFolderButton;
				System.Windows.Forms.DialogResult rc;
				if (owner != null)
					rc = dlg.ShowDialog(new OwnerHandle(new WindowInteropHelper(owner).Handle));
				else
					rc = dlg.ShowDialog();
				if (rc != System.Windows.Forms.DialogResult.OK)
					return false;
				SelectedPath = dlg.SelectedPath;
				return true;
			}
		}

		class OwnerHandle : System.Windows.Forms.IWin32Window
		{
			public OwnerHandle(System.IntPtr h) { Handle = h; }
			public System.IntPtr Handle { get; }
		}
	}
}
