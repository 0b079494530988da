/*
 * Edits a per-part list of register settings for a bound device under test, with one editor row
 * control for each setting row. Bind looks up the row list for the part ID in Prefs.Parts,
 * creating it if absent, and builds one SettingEditorRowControl per row in StackPanel_Settings.
 * Each data row's PropertyChanged event and each row control's DeleteRequested and IsValidChanged
 * events feed back into Update_Visibility and this control's own IsValidChanged event. Save writes
 * the rows to a tab-separated file. Load parses such a file with Parse_File, replaces the part's
 * entry in Prefs and calls Bind again to rebuild the editors. Read All and Write All run each
 * enabled row's Read or Write in turn and gather any failures into one warning dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.Controls.Internal;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using Microsoft.Win32;
using Com.ValmeRix.Timing.Device.Misc;
using Api = Com.ValmeRix.Timing.WPF.TimingAPI;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public partial class SettingsEditorControl : UserControl
    {
        /// <summary>
        /// Width strings for UIUtils.Set_Grid_Col_Width: "Auto" sizes a column to its content and
        /// "0" collapses it.
        /// </summary>
        private const string AUTO = "Auto";
        private const string ZERO = "0";

        /// <summary>
        /// Header cell texts of the saved file. Parse_File reads only the first header cell: "Name"
        /// means customer names in column 0, "Customer Name" means both name columns are present
        /// and engineering names are read from column 1, and "Engineering Name" means engineering
        /// names in column 0.
        /// </summary>
        private const string COL_CUST_NAME = "Customer Name";
        private const string COL_CUST_NAME_ONLY = "Name";
        private const string COL_ENG_NAME = "Engineering Name";
        private const string COL_LOCATION = "Location";
        private const string COL_TYPE = "Type";
        private const string COL_NVM_TYPE = "NVM Type";
        private const string COL_READ_VALUE = "Read Value";
        private const string COL_WRITE_VALUE = "Write Value";

        /// <summary>
        /// Parse_File uses this to decide whether the IDs in a loaded file must be translated from
        /// customer names into register map names.
        /// </summary>
        [Serializable]
        public enum NameType
        {
            Customer,
            Engineering
        }

        private enum Read_Write_All_Type
        {
            Read,
            Write
        }

        [Serializable]
        public class SettingsEditorControlPrefs : NotifyPropertyChanged
        {
            /// <summary>
            /// Set by Button_Add_Click; when Bind sees it set, it keeps the add-row note collapsed.
            /// </summary>
            public bool User_Added_Setting;
            public static string Auto_Read_On_ID_Change_Key;
            public static string Auto_Read_On_Load_Key;
            public static string Read_Back_After_Write_Key;
            public NameType Last_Focused_Name_Editor;
            /// <summary>
            /// Keyed by Part_ID.ToString(). Bind seeds a part's first entry with one empty
            /// SettingRow, so a new part opens with one blank editor.
            /// </summary>
            public SettingsPartDictionary Parts = new SettingsPartDictionary();

            /// <summary>
            /// XmlSerializer runs this constructor before assigning stored values, so all three
            /// options default to on for any prefs saved without them.
            /// </summary>
            public SettingsEditorControlPrefs()
            {
                Auto_Read_On_ID_Change = true;
                Auto_Read_On_Load = true;
                Read_Back_After_Write = true;
            }

            public bool Auto_Read_On_ID_Change
            {
                get { return GetProperty<bool>(nameof(Auto_Read_On_ID_Change)); }
                set { SetProperty(nameof(Auto_Read_On_ID_Change), value); }
            }

            public bool Auto_Read_On_Load
            {
                get { return GetProperty<bool>(nameof(Auto_Read_On_Load)); }
                set { SetProperty(nameof(Auto_Read_On_Load), value); }
            }

            public bool Read_Back_After_Write
            {
                get { return GetProperty<bool>(nameof(Read_Back_After_Write)); }
                set { SetProperty(nameof(Read_Back_After_Write), value); }
            }
        }

        /// <summary>
        /// One editor row's data. Parse_File stores the register map setting name in ID, not the
        /// customer name, and Do_Save looks it up with DUT.Reg_Map[row.ID]. An empty ID marks an
        /// unfilled row, which Do_Save leaves out.
        /// </summary>
        [Serializable]
        public class SettingRow : NotifyPropertyChanged
        {
            public static string Write_Value_Key;
            public static string Read_Value_Key;

            /// <summary>
            /// Kept out of XML; Bind sets it on each row restored from prefs before building its
            /// editor.
            /// </summary>
            [XmlIgnore]
            public bool Restoring;

            public string ID = "";

            public ulong Write_Value
            {
                get { return GetProperty<ulong>(nameof(Write_Value)); }
                set { SetProperty(nameof(Write_Value), value); }
            }

            /// <summary>
            /// Null until a value has been read; Do_Save writes an empty cell for null.
            /// </summary>
            public ulong? Read_Value
            {
                get { return GetProperty<ulong?>(nameof(Read_Value)); }
                set { SetProperty(nameof(Read_Value), value); }
            }
        }

        [Serializable]
        public class SettingRowList : List<SettingRow>
        {
        }

        [Serializable]
        public class SettingsPartDictionary : SiDictionary<string, SettingRowList>
        {
        }

        /// <summary>
        /// Raised through OnIsValidChanged after a row is edited, deleted or changes validity, and
        /// after Clear_Editors.
        /// </summary>
        public event EventHandler IsValidChanged;

        public SettingsEditorControlPrefs Prefs { get; private set; }

        public IDUT DUT { get; private set; }

        /// <summary>
        /// True only when a DUT is bound and its register map has a customer name map for the
        /// current part.
        /// </summary>
        public bool Show_Cust_Names
        {
            get { return DUT != null && DUT.Reg_Map.Has_Customer_Name_Map(DUT.Part_ID); }
        }

        /// <summary>
        /// True whenever customer names are unavailable, so at least one of the two name columns is
        /// always shown; with customer names available, the engineering names need the unlocked
        /// feature.
        /// </summary>
        public bool Show_Eng_Names
        {
            get { return !Show_Cust_Names || Api.Is_Unlocked(Api.FEATURE_SHOW_REG_MAP_ENG_NAMES); }
        }

        /// <summary>
        /// Counts Bind calls in progress. The try/finally in Bind brings it back down even if Bind
        /// throws.
        /// </summary>
        public int Binding { get; private set; }

        public SettingsEditorControl()
        {
            InitializeComponent();

            if (!UIUtils.Is_Design_Time(this))
            {
                // Outside the designer the settings panel starts empty; at design time its XAML
                // children are left in place.
                UIUtils.Clear_Children(StackPanel_Settings);
            }

            Unloaded += SettingsEditorControl_Unloaded;

            // The handler is attached on load and removed on unload, so the static event holds no
            // reference to an unloaded control.
            UIUtils.Run_Load_Unload(this, () => { Api.UnlockedFeaturesChanged += TimingAPI_UnlockedFeaturesChanged; },
                () => { Api.UnlockedFeaturesChanged -= TimingAPI_UnlockedFeaturesChanged; });

            // Saves column 8's XAML width so Set_Col_Visibility can restore it after collapsing
            // that column to "0".
            OrigWidth = UIUtils.Get_Grid_Col_Width(Grid_Main, 8);
        }

        private string OrigWidth;

        private static int Col_NVM_Type_Index;

        /// <summary>
        /// Switches the control to a DUT and prefs pair and rebuilds every row editor from the
        /// part's stored list. Do_Load calls this again after replacing that list.
        /// </summary>
        public void Bind(IDUT dut, SettingsEditorControlPrefs prefs)
        {
            Binding++;
            try
            {
                DUT = dut;
                Prefs = prefs;

                if (prefs.User_Added_Setting)
                {
                    Textblock_Add_Row_Note.Visibility = Visibility.Collapsed;
                }

                // With no DUT, the new empty list is not stored in prefs, and Clear_Editors then
                // adds one blank row to it.
                if (dut == null)
                {
                    Setting_Rows = new SettingRowList();
                    Clear_Editors();
                    return;
                }

                var key = dut.Part_ID.ToString();

                if (!prefs.Parts.ContainsKey(key))
                {
                    var setting_rows = new SettingRowList();
                    setting_rows.Add(new SettingRow());
                    prefs.Parts[key] = setting_rows;
                }

                // Setting_Rows is the list held in Prefs.Parts, so row edits, adds and deletes
                // change what is kept for this part.
                Setting_Rows = prefs.Parts[key];

                Setting_Names = new StringList();
                Reg_Map_Cust_Names = new StringList();

                // Setting_Names receives every setting name in the order Settings_By_Name returns
                // them. A customer name is kept only if it is non-empty and does not start with
                // "Reg_", which is the prefix Do_Save uses for settings without a customer name.
                foreach (var s in DUT.Reg_Map.Settings_By_Name())
                {
                    Setting_Names.Add(s.Name);

                    var cust_name = DUT.Reg_Map.Customer_Name(DUT.Part_ID, s.Name);

                    if (cust_name != null && cust_name.StartsWith("Reg_"))
                    {
                        continue;
                    }

                    if (!string.IsNullOrEmpty(cust_name))
                    {
                        Reg_Map_Cust_Names.Add(cust_name);
                    }
                }

                // Only the customer-name list is sorted; Setting_Names keeps the register map
                // order.
                Reg_Map_Cust_Names.Sort();

                UIUtils.Clear_Children(StackPanel_Settings);

                // Every restored row is built with show_column_headers true, while rows added
                // afterwards pass false.
                foreach (var item in Setting_Rows)
                {
                    item.Restoring = true;
                    var row = Create_Editor(item, true);
                }

                Update_Other_Buttons_State();
                Update_Visibility();
            }
            finally
            {
                Binding--;
            }
        }

        internal StringList Reg_Map_Cust_Names;
        internal StringList Setting_Names;
        // The row editors' names for the two lists.
        internal StringList CustValues => Reg_Map_Cust_Names;
        internal StringList EngValues => Setting_Names;

        // All the editor rows are bound to this this list.
        private SettingRowList Setting_Rows;

        /// <summary>
        /// Column 1 holds customer names, column 2 engineering names, and column 8 the NVM type.
        /// The "== true" test treats a missing DUT or register map as "do not include", which
        /// collapses column 8 and hides its label.
        /// </summary>
        public void Set_Col_Visibility(Grid grid)
        {
            UIUtils.Set_Grid_Col_Width(grid, 1, Show_Cust_Names ? AUTO : ZERO);
            UIUtils.Set_Grid_Col_Width(grid, 2, Show_Eng_Names ? AUTO : ZERO);

            var include_type_in_reports = DUT?.Reg_Map?.Include_NVM_Type_In_Reports(DUT.Part_ID) == true;

            Textblock_Type_Label.SetVisible(include_type_in_reports);
            UIUtils.Set_Grid_Col_Width(grid, 8, include_type_in_reports ? OrigWidth : ZERO);
        }

        /// <summary>
        /// Any property change on any bound SettingRow refreshes column visibility and re-raises
        /// validity.
        /// </summary>
        private void Row_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_Other_Buttons_State();
            Update_Visibility();
            OnIsValidChanged();
        }

        /// <summary>
        /// Removes the editor from the panel and its SettingRow from Setting_Rows, so a later save
        /// no longer writes that row.
        /// </summary>
        private void RowDeleteRequested(object sender, EventArgs e)
        {
            var row = (SettingEditorRowControl)sender;
            UnsubscribeRow(row);
            StackPanel_Settings.Children.Remove(row);
            var ok = Setting_Rows.Remove(row.Setting_Row);
            Update_Other_Buttons_State();
            Update_Visibility();
            OnIsValidChanged();
        }

        private void Row_IsValidChanged(object sender, EventArgs e)
        {
            Update_Visibility();
            OnIsValidChanged();
        }

        private void UnsubscribeRow(SettingEditorRowControl control)
        {
            control.DeleteRequested -= RowDeleteRequested;
            control.IsValidChanged -= Row_IsValidChanged;
        }

        private void Button_Clear_Click(object sender, RoutedEventArgs e)
        {
            Clear_Editors();
        }

        /// <summary>
        /// Appends a blank data row and its editor, and records the user action in Prefs so the
        /// add-row note stays hidden when Bind runs again.
        /// </summary>
        private void Button_Add_Click(object sender, RoutedEventArgs e)
        {
            var control = Create_Editor_Then_Show();
            Update_Other_Buttons_State();
            Update_Visibility();
            Prefs.User_Added_Setting = true;
            Textblock_Add_Row_Note.Visibility = Visibility.Collapsed;
        }

        private async void Button_Read_All_Click(object sender, RoutedEventArgs e)
        {
            await Read_Write_All(Read_Write_All_Type.Read, "Read All");
        }

        private async void Button_Write_All_Click(object sender, RoutedEventArgs e)
        {
            await Read_Write_All(Read_Write_All_Type.Write, "Write All");
        }

        /// <summary>
        /// Detaches this control from every row's PropertyChanged event once it leaves the visual
        /// tree.
        /// </summary>
        private void SettingsEditorControl_Unloaded(object sender, RoutedEventArgs e)
        {
            foreach (var row in Setting_Rows)
            {
                row.PropertyChanged -= Row_PropertyChanged;
            }
        }

        private void TimingAPI_UnlockedFeaturesChanged(object sender, Api.UnlockedFeaturesChangedArgs e)
        {
            Update_Visibility();
        }

        /// <summary>
        /// Visits the editors in panel order and awaits each one, so reads or writes run one at a
        /// time. Rows whose Read or Write button is disabled are skipped. A failing row adds its
        /// message to the list and the loop moves on, so one bad row does not stop the rest. All
        /// messages are joined with "&lt;br/&gt;" into a single HTML warning.
        /// </summary>
        private async Task Read_Write_All(Read_Write_All_Type type, string caption)
        {
            var errors = new StringList();

            foreach (var control in Editors())
            {
                try
                {
                    switch (type)
                    {
                        case Read_Write_All_Type.Read:
                            if (!control.Button_Read.IsEnabled)
                            {
                                continue;
                            }

                            await control.Read();

                            break;

                        case Read_Write_All_Type.Write:
                            if (!control.Button_Write.IsEnabled)
                            {
                                continue;
                            }

                            await control.Write();

                            break;
                    }
                }
                catch (Exception ex)
                {
                    errors.Add(ex.Cascade_Message());
                }
            }

            if (errors.Length > 0)
            {
                MessageWindow.Do_Show_Warning_Html_Dialog(errors.Join("<br/>") + $"<br/><br/>", caption);
            }
        }

        /// <summary>
        /// Reads a tab-separated file back into setting rows for the bound DUT's part, throwing an
        /// exception that describes the first problem found. A DUT must be bound, because names are
        /// checked against its register map.
        /// </summary>
        public SettingRowList Parse_File(string infile)
        {
            var setting_rows = new SettingRowList();
            var hdr = (LineInputFormat.ILine)null;
            var data_rows = new List<LineInputFormat.ILine>();
            var name_type = default(NameType);
            int column;

            using (var i = new LineInputFormat(LineOutputFormat.Tab, infile))
            {
                LineInputFormat.ILine row;

                while ((row = i.Read_Line()) != null)
                {
                    // Blank lines and lines whose first cell is one or more '#' followed by
                    // whitespace are skipped, such as the "# Created on ..." lines Do_Save writes.
                    // A line starting with "#" but no whitespace is treated as a real line.
                    if (row.Cols_Count != 0 && !System.Text.RegularExpressions.Regex.IsMatch(row[0], "^#+\\s"))
                    {
                        if (hdr == null)
                        {
                            hdr = row;
                        }
                        else
                        {
                            data_rows.Add(row);
                        }
                    }
                }
            }

            if (hdr == null)
            {
                throw new Exception("This file is empty.");
            }
            else if (hdr[0] == COL_CUST_NAME_ONLY)
            {
                name_type = NameType.Customer;
                column = 0;
            }
            else if (hdr[0] == COL_CUST_NAME)
            {
                name_type = NameType.Engineering;
                column = 1;
            }
            else if (hdr[0] == COL_ENG_NAME)
            {
                name_type = NameType.Engineering;
                column = 0;
            }
            else
            {
                var err = "Don't know how to parse the first cell of the header line: " + hdr.Text;
                throw new Exception(err);
            }

            if (data_rows.Count == 0)
            {
                throw new Exception("This file contains no data rows.");
            }

            var errors = new StringList();

            foreach (var data_row in data_rows)
            {
                // The file has the name column(s) and then five more: Location, Type, NVM Type,
                // Read Value, Write Value. With column 0 a row needs 6 cells and Write Value is at
                // index 5; with column 1 it needs 7 cells, at index 6.
                var col_idx = column + 5;

                if (data_row.Cols_Count != (col_idx + 1))
                {
                    // A wrong cell count stops the parse at once, while unknown names are
                    // collected and reported together after the loop.
                    throw new User_Message_Exception("Invalid row item count", data_row.Text);
                }

                var setting_row = new SettingRow();
                setting_row.ID = data_row[column];

                if (name_type == NameType.Engineering)
                {
                    // For Eng Names, check that the setting really is an Eng Name.

                    if (!DUT.Reg_Map.Has_Setting(setting_row.ID))
                    {
                        errors.Add(setting_row.ID);
                        continue;
                    }
                }
                else
                {
                    // For Cust Names, find the Eng Name.

                    var setting = DUT.Reg_Map.Find_By_Customer_Name(DUT.Part_ID, setting_row.ID);

                    if (setting == null)
                    {
                        errors.Add(setting_row.ID);
                        continue;
                    }

                    // From here on the row carries the register map name, as Do_Save and the row
                    // editors expect.
                    setting_row.ID = setting.Name;
                }

                // Only the Write Value cell is loaded; the file's Read Value is ignored, so loaded
                // rows start unread.
                setting_row.Write_Value = data_row[col_idx].AsUInt64();

                setting_rows.Add(setting_row);
            }

            if (errors.Length > 0)
            {
                var err = "The following names were not found in this part's register map: " + errors.Join("\t");
                throw new Exception(err);
            }

            return setting_rows;
        }

        private void Button_Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Do_Save();
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Unexpected error");
            }
        }

        /// <summary>
        /// Builds the whole file in memory and then offers a save dialog. The three "#" lines are
        /// skipped by Parse_File, so a saved file loads back. The name headers follow visibility:
        /// both columns shown gives "Customer Name" and "Engineering Name", engineering only gives
        /// "Engineering Name", and customer only gives "Name", which matches the three header cases
        /// that Parse_File accepts.
        /// </summary>
        private void Do_Save()
        {
            var sw = new StringWriter();

            // HEADER

            sw.Write2N($"# Si{DUT.Part_ID} Settings");
            sw.Write2N($"# Created by {new ProgramInfo().Name} Settings Editor");
            sw.Write2N($"# Created on {TimeStamp.Now_String()}");

            var cols = new StringList();

            if (Show_Cust_Names && Show_Eng_Names)
            {
                cols.Add(COL_CUST_NAME, COL_ENG_NAME);
            }
            else if (Show_Eng_Names)
            {
                cols.Add(COL_ENG_NAME);
            }
            else
            {
                cols.Add(COL_CUST_NAME_ONLY);
            }

            cols.Add(
                COL_LOCATION,
                COL_TYPE,
                COL_NVM_TYPE,
                COL_READ_VALUE,
                COL_WRITE_VALUE);

            sw.Write2N(cols.Join("\t"));

            // DATA

            foreach (var row in Setting_Rows)
            {
                if (!string.IsNullOrEmpty(row.ID))
                {
                    var setting = DUT.Reg_Map[row.ID];

                    cols = new StringList();

                    var cust_name = DUT.Reg_Map.Customer_Name(DUT.Part_ID, row.ID);

                    // Settings without a customer name are written as "Reg_" plus the setting
                    // name, e.g. "Reg_FOO" for FOO.
                    if (string.IsNullOrEmpty(cust_name))
                    {
                        cust_name = "Reg_" + row.ID;
                    }

                    if (Show_Cust_Names)
                    {
                        if (Show_Eng_Names)
                        {
                            cols.Add(cust_name, row.ID);
                        }
                        else
                        {
                            cols.Add(cust_name);
                        }
                    }
                    else
                    {
                        if (Show_Eng_Names)
                        {
                            cols.Add(row.ID);
                        }
                        else
                        {
                            cols.Add(cust_name);
                        }
                    }

                    cols.Add(
                        setting.Location_Label(),
                        setting.Type_Label(true),
                        setting.NVM_Type_Label());

                    // Values are written as "0x" and 16 uppercase hex digits, e.g. 255 becomes
                    // 0x00000000000000FF. An unread value leaves an empty cell.
                    cols.Add(row.Read_Value is null ? "" : "0x" + row.Read_Value.Value.ToString("X16"));
                    cols.Add("0x" + row.Write_Value.ToString("X16"));

                    sw.Write2N(cols.Join("\t"));
                }
            }

            UIUtils.Save_Text_File_Via_Dialog(sw.ToString(), DUT.Part_ID + " Settings.tsv");
        }

        private void Button_Load_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Do_Load();
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Load Failed");
            }
        }

        /// <summary>
        /// Cancelling the dialog changes nothing. Parse_File throws before Prefs is touched, so a
        /// failed load leaves the current rows in place and Button_Load_Click shows the error. On
        /// success the part's list is replaced and Bind rebuilds the editors.
        /// </summary>
        private void Do_Load()
        {
            var sfd = new OpenFileDialog();
            sfd.Title = "Select a File to Open";
            sfd.Filter = "Tab-Separated File|*.tsv;*.txt|All Files|*.*";

            if (sfd.ShowDialog2(null) != true)
            {
                return;
            }

            var settingsRows = Parse_File(sfd.FileName);

            Prefs.Parts[DUT.Part_ID.ToString()] = settingsRows;

            Bind(DUT, Prefs);
        }

        /// <summary>
        /// Detaches each row control, empties both the data list and the panel, then adds one fresh
        /// blank row, so the editor is never left with zero rows.
        /// </summary>
        private void Clear_Editors()
        {
            foreach (var item in StackPanel_Settings.Children)
            {
                UnsubscribeRow((SettingEditorRowControl)item);
            }

            Setting_Rows.Clear();
            UIUtils.Clear_Children(StackPanel_Settings);
            var row = Create_Editor_Then_Show();
            Update_Other_Buttons_State();
            Update_Visibility();
            OnIsValidChanged();
        }

        protected virtual void OnIsValidChanged()
        {
            IsValidChanged?.Invoke(this, new EventArgs());
        }

        private void Update_Other_Buttons_State()
        {
        }

        /// <summary>
        /// Creates a row control, subscribes to its DeleteRequested and IsValidChanged events,
        /// which UnsubscribeRow removes later, and appends it to the panel.
        /// </summary>
        private SettingEditorRowControl Create_New_Editor(bool show_column_headers)
        {
            var row = new SettingEditorRowControl(show_column_headers);
            row.Width = Double.NaN; // makes it fit the width of the panel
            row.Margin = new Thickness(0.0, 2.0, 0.0, 2.0);
            row.DeleteRequested += RowDeleteRequested;
            row.IsValidChanged += Row_IsValidChanged;
            StackPanel_Settings.Children.Add(row);
            return row;
        }

        /// <summary>
        /// Adds the data row to Setting_Rows before building its editor, keeping the saved list and
        /// the panel in step.
        /// </summary>
        private SettingEditorRowControl Create_Editor_Then_Show()
        {
            var item = new SettingRow();
            Setting_Rows.Add(item);
            return Create_Editor(item, false);
        }

        /// <summary>
        /// Binds the row control to this editor and to its data item, then listens for that item's
        /// property changes.
        /// </summary>
        private SettingEditorRowControl Create_Editor(SettingRow item, bool show_column_headers)
        {
            var row = Create_New_Editor(show_column_headers);
            row.Bind(this, item);
            item.PropertyChanged += Row_PropertyChanged;
            return row;
        }

        private IEnumerable<SettingEditorRowControl> Editors()
        {
            return StackPanel_Settings.Children.Cast<SettingEditorRowControl>();
        }

        /// <summary>
        /// Refreshes the column widths of the main grid and of every row editor. Button_Read and
        /// Button_Write are shown only when the panel holds more than one editor: one row hides
        /// them, two rows show them.
        /// </summary>
        private void Update_Visibility()
        {
            Set_Col_Visibility(Grid_Main);

            foreach (var editor in Editors())
            {
                editor.Set_Col_Visibility();
            }

            UIUtils.Set_Visible(Editors().Count() > 1, Button_Read, Button_Write);

            Textblock_Checkbox_Column.Text = Show_Eng_Names ? "Show Private Info" : "";
        }

        /// <summary>
        /// Opens the options popup bound to Prefs beneath the prefs button, and calls
        /// Finish_Binding on the popup's control when it closes.
        /// </summary>
        private void Button_Prefs_Click(object sender, RoutedEventArgs e)
        {
            var popupManager = new PopupManager<SettingsEditorControl_Popup>();
            popupManager.Control = new SettingsEditorControl_Popup();
            popupManager.Control.Set_Outside_Bindings(Prefs);
            popupManager.Show(Button_Prefs);
            popupManager.PopupClosed += (o, args) => { popupManager.Control.Finish_Binding(); };
        }
    }
}
