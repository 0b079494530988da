using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.Controls.Internal;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.WPF.Controls {
	/// <summary>
	/// Interaction logic for SettingOverridesControl.xaml
	/// </summary>
	public partial class SettingOverridesControl {

		// because we'll often get a cascade of events from UI controls receiving each other's events, which may cause the
		// if children.count=0 path during a loading path, use this to track that they're not it.
		private int loading = 0;

		// setting names offered to the rows
		internal PelsaRel<string> All_Cust_Names;
		internal PelsaRel<string> All_Eng_Names;
		// The rows' names for them.
		internal IEnumerable<string> List_Of_Customer_Names => All_Cust_Names;
		internal IEnumerable<string> List_Of_Firmware_Names => All_Eng_Names;

		public SettingOverridesControl() {
			InitializeComponent();

			Panel_Rows.Clear_Children();
		}

		//--------------------------------
		public event EventHandler IsValidChanged;

		//--------------------------------
		public ISingleDeviceDesign Design { get; private set; }

		//--------------------------------
		public bool Has_Edit {
			get {
				// this just compares things. a subsequent commit of these overrides to Design.Setting_Overrides may still say changes have occured. the caller should really just
				// invoke this before the commit 
				return !Overrides.IsEqual(Design.Setting_Overrides);
			}
		}

		//--------------------------------
		public bool Is_Valid {
			get {
				// Duplicate names make the whole panel invalid, whatever the state of the
				// individual rows.
				if (Panel_Errors.Visibility == Visibility.Visible) {
					return false;
				}

				// Every row must be a SettingOverridesRowControl; the cast throws if any other
				// child is added to Panel_Rows.
				foreach(Internal.SettingOverridesRowControl cntrl in Panel_Rows.Children) {
					if (!cntrl.Is_Valid) {
						return false;
					}
				}

				return true;
			}
		}

		//--------------------------------
		public DUTSettingOverrideList Overrides { get; private set; }

		//--------------------------------
		public bool Show_Cust_Names { get; private set; }

		//--------------------------------
		public bool Show_Eng_Names { get; private set; }

		//--------------------------------
		public void Bind(ISingleDeviceDesign design) {
			this.Design = design;

			// Edits go to a clone, so Design.Setting_Overrides changes only through Commit.
			Overrides = design.Setting_Overrides.Clone();

			Show_Cust_Names = design.Reg_Map.Has_Customer_Name_Map(design.Part_ID);
			// Engineering names are always shown when no customer name map exists, so at least one
			// name column stays visible.
			Show_Eng_Names = !Show_Cust_Names || Access.Has(Access_Right.Engineering);

			All_Eng_Names = new PelsaRel<string>();
			All_Cust_Names = new PelsaRel<string>();
			foreach(var s in design.Reg_Map.Settings_By_Name()) {
				var v = s;

				if (!v.Is_Read_Only && !v.Is_Self_Clearing) {
					All_Eng_Names.Add(v.Name);
					var cust = design.Reg_Map.Customer_Name(design.Part_ID, v.Name);
					// Customer names starting with "?" and empty names are left out of the offered
					// list.
					if (!cust.StartsWith("?")) {
						if (!string.IsNullOrEmpty(cust)) {
							All_Cust_Names.Add(cust);
						}
					}
				}
			}
			All_Cust_Names.Sort();

			// It's possible we don't have any customer names at all including the
			// ones imported to the device design itself from a semiflex. In that
			// case, make sure the names column fills the space instead of a portion
			// sized for two name columns.
			if (!Show_Cust_Names) {
				Grd_Columns.Set_Grid_Col_Width(1, "0");
			}
			if (!Show_Eng_Names) {
				Grd_Columns.Set_Grid_Col_Width(2, "0");
			}

			// The loading counter is raised while rows are rebuilt so that row events fired during
			// binding can be told apart from user edits.
			loading++;

			Panel_Rows.Clear_Children();

			foreach(var v in Overrides) {
				Create_Row(v);
			}

			Panel_Prompt.SetVisible(!Access.Has(Access_Right.Engineering));
			Panel_Internal_Prompt.SetVisible(Access.Has(Access_Right.Engineering));

			Update_Display();

			loading--;
		}

		//--------------------------------
		public void Commit() {

			// adding or removing items (eg when user deletes a row)
			// doesn't immediately update .setting_overrides. Therefore, the panel may not be in 
			// sync with Design.Setting_overrides. therefore they might say Has_Edits when they shoudln't and vice versa.
			// 
			// if in reality, Overrides doesn't have an edit, we don't want to say Edits exist
			// because for example, device design pte exporter will always create a behind the
			// curtains backup whenever an export is done whether an edit was actually made or not...

			// here we omit rows that don't have a name. user has the ability to add say 12 overrides and fill in 8 of them and choose to accept.
			// we don't want those null ones to show up in our final list. user could simply clear the values afterwards too, of course

			DUTSettingOverrideList overrides = new DUTSettingOverrideList();

			foreach (var v in Overrides) {
				var o = v;
				// Rows with no name are dropped, so a user can add twelve rows, fill in eight and
				// save only those eight.
				if (!string.IsNullOrEmpty(o.Name)) {
					overrides.Add(o);
				}
			}
			// Assign only on a real change, since assigning can count as an edit even when the
			// contents match.
			if (!overrides.IsEqual(Design.Setting_Overrides)) {
				Design.Setting_Overrides = overrides;
			}

		}

		//--------------------------------
		private void Override_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			Update_Display(); // errors
			OnIsValidChanged();
		}

		//--------------------------------
		private void Row_OverrideDeleteRequested(object sender, EventArgs e) {
			Internal.SettingOverridesRowControl cntrl = (Internal.SettingOverridesRowControl)sender;
			Clear_Row_Event_Handlers(cntrl);

			Panel_Rows.Children.Remove(cntrl);

			// The row is removed from both the panel and Overrides so the duplicate check and
			// Commit no longer see it.
			Overrides.Remove(cntrl.Override);

			Update_Display();
			OnIsValidChanged();
		}

		//--------------------------------
		private void Row_IsValidChanged(object sender, EventArgs e) {
			OnIsValidChanged();
		}

		private void Button_Clear_Overrides_Click(object sender, RoutedEventArgs e) {
			// Handlers are detached before the rows are cleared so the removed overrides no longer
			// raise events on this panel.
			foreach(Internal.SettingOverridesRowControl cntrl in Panel_Rows.Children) {
				Clear_Row_Event_Handlers(cntrl);
			}

			Overrides.Clear();
			Panel_Rows.Clear_Children();

			Update_Display();
			OnIsValidChanged();
		}

		//--------------------------------
		private void Button_Add_Override_Click(object sender, RoutedEventArgs e) {
			Create_New_Override_And_Row();

			Update_Display();
		}

		//--------------------------------
		private void Clear_Row_Event_Handlers(Internal.SettingOverridesRowControl row) {
			row.OverrideDeleteRequested -= Row_OverrideDeleteRequested;
			row.IsValidChanged -= Row_IsValidChanged;
			row.Override.PropertyChanged -= Override_PropertyChanged;
		}

		//--------------------------------
		protected virtual void OnIsValidChanged() {
			IsValidChanged?.Invoke(this, new EventArgs());
		}

		//--------------------------------
		private void Update_Display() {
			// if creating a new row, just added a dummy row with an empty name. names are required, though
			// so it wouldn't be valid (we don't consider empy row in the datagrid an error
			// until editing is completed however..)
			if (Panel_Rows.Children.Count>0) {
				Button_Clear_Overrides.IsEnabled = Access.Has(Access_Right.Engineering);
			} else {
				Button_Clear_Overrides.IsEnabled = false;
			}

			Add_Override.IsEnabled = Access.Has(Access_Right.Engineering);

			Grd_Columns.SetVisible(Panel_Rows.Children.Count > 0);
			Label_No_Overrides.SetVisible(Panel_Rows.Children.Count == 0);

			var x = new PelsaRel<string>();
			var d = new Dictionary<string, bool>();
			foreach(var v in Overrides) {
				// Blank names are skipped here; a freshly added empty row is not reported as a
				// duplicate.
				if (string.IsNullOrWhiteSpace(v.Name)) {
					continue;
				}
				// A name is listed once for each extra copy, so three overrides named "A" put "A"
				// in the tooltip twice.
				if (d.ContainsKey(v.Name)) {
					x.Add(v.Name);
				} else {
					d[v.Name] = true;
				}
			}

			Panel_Errors.SetVisible(x.Count>0);
			Panel_Errors.ToolTip = $"Duplicate override names:{Environment.NewLine}{x.Join(Environment.NewLine)}";

			// The export warning is shown only when the user can also add overrides, that is, with
			// the engineering right.
			Panel_PTE_Warning.SetVisible(Overrides.Num_In_PTE_Export(Design.Reg_Map, NVMType.NVM) > 0 && Add_Override.IsEnabled);
		}

		//--------------------------------
		private Internal.SettingOverridesRowControl Create_New_Row() {
			var c = new Internal.SettingOverridesRowControl();
			// NaN width lets the row stretch to the panel width rather than keep a fixed size.
			c.Width = Double.NaN;
			c.Margin = new Thickness(0,5,0,0);

			c.OverrideDeleteRequested += Row_OverrideDeleteRequested;
			c.IsValidChanged += Row_IsValidChanged;

			int dummy = Panel_Rows.Children.Add(c);
			return c;
		}

		//--------------------------------
		private Internal.SettingOverridesRowControl Create_New_Override_And_Row() {
			var o = new DUTSettingOverride();
			// The new override is added to Overrides before its row is built, so Overrides and the
			// rows stay in the same order.
			Overrides.Add(o);

			return Create_Row(o);
		}

		//--------------------------------
		private SettingOverridesRowControl Create_Row(DUTSettingOverride o) {
			var c = Create_New_Row();
			c.Bind(this, o);
			// The row's own handlers are attached in Create_New_Row, but the override's
			// PropertyChanged is attached here; Clear_Row_Event_Handlers detaches all three.
			o.PropertyChanged += Override_PropertyChanged;

			return c;
		}
	}
}
