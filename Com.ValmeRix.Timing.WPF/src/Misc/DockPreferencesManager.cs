/*
 * Saves and restores the DevExpress docking and bar layouts as XML files in the application's
 * settings location. The dock layout file name includes the version passed to the constructor, so
 * a different version reads and writes a separate file. The bar layout uses one fixed name. Either
 * manager may be null, which skips it. A failing load or save is shown in a message dialog instead
 * of being thrown.
 */
namespace Com.ValmeRix.Timing.WPF.Misc {
	using Com.ValmeRix.Timing.WPF.Windows;
	using DevExpress.Xpf.Bars;
	using DevExpress.Xpf.Docking;
	using System;
	using System.IO;

	public class DockPreferencesManager {
		protected int Dock_Version;

		public DockPreferencesManager(int dock_version) {
			Dock_Version = dock_version;
		}

		/// <summary>
		/// Virtual, so a subclass can supply another path. For version 3 the name is
		/// dev_express_dock_layout_3.xml.
		/// </summary>
		public virtual string Dock_Layout_File {
			get {
				return SiApp.Engine.Settings_File("dev_express_dock_layout_" + Dock_Version.ToString() + ".xml");
			}
		}

		public string Bar_Layout_File {
			get {
				return SiApp.Engine.Settings_File("dev_express_bar_layout.xml");
			}
		}

		public void Restore_Workspace(DockLayoutManager dock_manager, BarManager bar_manager) {
			if (dock_manager != null) {
				// Restoring is skipped when no file exists yet, which leaves the layout the
				// manager already has.
				if (File.Exists(Dock_Layout_File)) {
					try {
						dock_manager.RestoreLayoutFromXml(Dock_Layout_File);
					} catch (Exception ex) {
						MessageWindow.Do_Show_Ex_Messages_Dialog("Failed to RestoreLayoutFromXml", ex, "Restore_Workspace", "", "");
					}
				}
			}

			if (bar_manager != null && File.Exists(Bar_Layout_File)) {
				try {
					bar_manager.RestoreLayoutFromXml(Bar_Layout_File);
				} catch (Exception ex) {
					MessageWindow.Do_Show_Ex_Messages_Dialog("Failed to RestoreLayoutFromXml", ex, "Restore_Workspace", "", "");
				}
			}
		}

		public void Save_Workspace(DockLayoutManager dock_manager, BarManager bar_manager) {
			if (dock_manager != null) {
				try {
					dock_manager.SaveLayoutToXml(Dock_Layout_File);
				} catch (Exception ex) {
					MessageWindow.Do_Show_Ex_Messages_Dialog("Failed to SaveLayoutToXml", ex, "", "", "");
				}
			}

			if (bar_manager != null) {
				try {
					bar_manager.SaveLayoutToXml(Bar_Layout_File);
				} catch (Exception ex) {
					MessageWindow.Do_Show_Ex_Messages_Dialog("Failed to SaveLayoutToXml", ex, "", "", "");
				}
			}
		}
	}
}
