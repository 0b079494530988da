/*
 * Edits the Python override list of a single device design through one row control per override.
 * Bind copies the design's list with Clone, fills the autocomplete names and builds the rows. Add,
 * delete, clear and CSV import then change the working list Overrides, and Update_Controls
 * recomputes button states and the duplicate-name warning after each change. Is_Valid and the
 * IsValidChanged event let a host decide when saving is allowed. Nothing is written back to the
 * design until Commit is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Controls.Internal;
using Com.ValmeRix.Timing.WPF.Windows;
using Microsoft.Win32;
using System.IO;
using Com.ValmeRix.Timing.Device.Data;
using System.ComponentModel;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Design;
using Com.ValmeRix.Timing.WPF.Misc.Licensing;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    /// <summary>
    /// Interaction logic for PyVariableOverridesControl.xaml
    /// </summary>
    public partial class PyVariableOverridesControl : UserControl
    {
        int Global_No_Event_Ref_Count = 0;

        public event EventHandler IsValidChanged;
        /// <summary>
        /// Set only by Bind; Has_Edit, Commit, Export and Add_Override all dereference it, so Bind
        /// must run before any of them.
        /// </summary>
        public IPySingleDeviceDesignWithPlan Design { get; private set; }
        /// <summary>
        /// True when the working list differs from the design's list according to
        /// PyOverrideList.IsEqual, so it needs Bind to have run.
        /// </summary>
        public bool Has_Edit { get { return !Overrides.IsEqual(Design.Py_Overrides); } }
        public bool Is_Valid
        {
            get
            {
                // The warning flag is made visible by Update_Controls when two overrides share a
                // name, ignoring case, so duplicates make the whole control invalid.
                if (Flag_Override_Warning.Visibility == System.Windows.Visibility.Visible)
                {
                    return false;
                }

                // Every row control must also report itself valid; the first invalid row ends the
                // check.
                foreach (PyVariableOverrideRowControl row in Rows_Panel.Children)
                {
                    if (!row.Is_Valid)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        PyOverrideList _overrides;
        public PyOverrideList Overrides
        {
            get { return _overrides; }
            private set { _overrides = value; }
        }


        /// <summary>
        /// Clear_Children removes any rows placed in the XAML, so the panel holds only rows built
        /// from a bound override list.
        /// </summary>
        public PyVariableOverridesControl()
        {
            InitializeComponent();
            Rows_Panel.Clear_Children();
        }

        public void Bind(IPySingleDeviceDesignWithPlan design)
        {
            Design = design;
            // Edits go to the list returned by Clone and reach the design only through Commit.
            Overrides = design.Py_Overrides.Clone();
            // Autocomplete names are rebuilt on each Bind: every variable in Py_Var_Map, then
            // every register setting that is neither read-only nor self-clearing.
            Overrides_Autocomplete = new CaseInsensitiveStringList();
            foreach(var v in design.Py_Var_Map.By_Name())
            {
                Overrides_Autocomplete.Add(v.Name);
            }

            foreach(var s in design.Reg_Map.Settings_By_Name())
            {
                if (!s.Is_Read_Only && !s.Is_Self_Clearing)
                {
                    Overrides_Autocomplete.Add(s.Name);
                }
            }

            // Builds one row per existing override and refreshes the buttons and the duplicate
            // warning.
            Update_Rows();
            // The licensed and unlicensed panels are shown as exact opposites, based on the same
            // Subscription_Basic check.
            Unlicensed_Panel.SetVisible(!License_Manager.Is_Licensed(License_Feature.Subscription_Basic)); 
            Licensed_Panel.SetVisible(License_Manager.Is_Licensed(License_Feature.Subscription_Basic)); 
        }

        /// <summary>
        /// Copies the working overrides, in their current order, into a new PyOverrideList for the
        /// design and assigns it to the design's Py_Overrides.
        /// </summary>
        public void Commit()
        {
            PyOverrideList ordered = new PyOverrideList(Design);

            // sort them into a new, but ordered list
            foreach(var o in Overrides)
            {
                // Rows whose name was never filled in are dropped rather than written to the
                // design.
                if (string.IsNullOrEmpty(o.Name))
                {
                    continue;
                }
                ordered.Add(o);
            }

            // reassign it if they don't match
            if (!ordered.IsEqual(Design.Py_Overrides))
            {
                // Assignment happens only when the contents differ, so a Commit without edits
                // leaves the design's list object in place.
                Design.Py_Overrides = ordered;
            }
        }

        #region Property notification and changed events

        /// <summary>
        /// Any change to a bound override's properties, such as a rename, can create or remove a
        /// duplicate name, so the controls and the validity are recomputed.
        /// </summary>
        private void Override_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_Controls();
            OnIsValidChanged();
        }

        /// <summary>
        /// Sent by a row's delete request: the row is detached, removed from the panel and its
        /// override removed from the working list, so the UI and the data stay in step.
        /// </summary>
        private void Row_OverrideDeleteRequested(object sender, EventArgs e)
        {
            PyVariableOverrideRowControl row = (PyVariableOverrideRowControl)sender;
            // Unlinking first stops the removed row and its override from raising events into this
            // control later.
            Unlink_Row(row);
            Rows_Panel.Children.Remove(row);
            bool success = Overrides.Remove(row.Override);
            Update_Controls();
            OnIsValidChanged();
        }
        
        /// <summary>
        /// Passes a single row's validity change on to listeners of this control.
        /// </summary>
        private void Row_IsValidChanged(object sender, EventArgs e)
        {
            OnIsValidChanged();
        }

        #endregion

        /// <summary>
        /// Clearing also empties the working list (Clear_Edits is true), unlike the row rebuild in
        /// Update_Rows.
        /// </summary>
        private void Button_Clear_Overrides_Click(object sender, RoutedEventArgs e)
        {
            Remove_All_Overrides(true);
            Update_Controls();
            OnIsValidChanged();
        }

        /// <summary>
        /// Appends a blank override and its row. The blank name is skipped by the duplicate check
        /// and by Commit.
        /// </summary>
        private void Button_Add_Override_Click(object sender, RoutedEventArgs e)
        {
            PyVariableOverrideRowControl row = Add_Override();
            Update_Controls();
        }

        /// <summary>
        /// Imports a CSV into the working list after a Yes confirmation and a file choice, then
        /// shows counts and any warnings.
        /// </summary>
        private void Button_Import_Overrides_Click(object sender, RoutedEventArgs e)
        {
            MessageWindow.ResultID result = MessageWindow.Do_Show_Html_Dialog(MessageWindow.MessageButtons.YesNo,
@"
<p>
This will overwrite your current PN overrides and erase any changes you've made.
This is not an abort-able operation. Use the Export function to make a backup of any unsaved data.
</p>

<p>
Do you want to proceed?
</p>
", "Import Overrides", "");
            // Any answer other than Yes, including closing the dialog, cancels the import.
            if (result != MessageWindow.ResultID.Yes)
            {
                return;
            }

            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "CSV Files(*.csv)|*.csv|All files(*.*)|*.*";
            if (dialog.ShowDialog2(null) != true)
            {
                return;
            }
            
            try
            {
                // Import_CSV works on the current list in place; the rows are rebuilt from it
                // afterwards.
                PyOverrideList.ImportResult import_result = Overrides.Import_CSV(dialog.FileName);

                StringBuilder sb = new StringBuilder();
                sb.AppendLine($"<p>Added: {import_result.Num_Added}</p>");
                sb.AppendLine($"<p>Updated: {import_result.Num_Updated}</p>");

                DialogPictureID picture;
                // Picture choice: no warnings and at least one change gives Info; no warnings and
                // nothing added or updated (for example 0 and 0) gives Help; any warnings also
                // give Help.
                if (import_result.Num_Warnings == 0)
                {
                    picture = import_result.Num_Added_Or_Updated == 0 ? DialogPictureID.Help : DialogPictureID.Info;
                    sb.AppendLine("<p>Import completed without warnings.</p>");
                }
                else
                {
                    picture = DialogPictureID.Help;

                    sb.AppendLine($"<p>Import completed with {import_result.Num_Warnings} warnings:<ul>");
                    foreach(string w in import_result.Warnings)
                    {
                        sb.AppendLine("<li>" + w);
                    }
                    sb.AppendLine("</ul></p>");
                }

                // Rows are rebuilt only after a successful import; when Import_CSV throws, the
                // catch shows the error and the row rebuild is skipped.
                Update_Rows();

                MessageWindow.Do_Show_Html_Dialog(
                    picture: picture,
                    text: sb.ToString(), dialog_header: "Import Result");

            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Exception occurred during importing.");
            }
        }

        private void Button_Export_Overrides_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = "Export Owned Overrides to Delta Register Map";
            dialog.Filter = "Register Map (.csv)|*.csv;|All files (*.*)|*.*";
            // Suggests a name beside the design's Other_Filename, so "board.xyz" becomes
            // "board.xyz.overrides.csv" in the same folder.
            dialog.InitialDirectory = Path.GetDirectoryName(Design.Other_Filename);
            dialog.FileName = Path.GetFileName(Design.Other_Filename) + ".overrides.csv";
            dialog.AddExtension = true;
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    Overrides.Export(dialog.FileName);
                    // Uses YesCancel buttons with the Custom1 caption "No", so only the Yes result
                    // opens the file.
                    MessageWindow yes_no_window = new MessageWindow()
                    {
                        Buttons = MessageWindow.MessageButtons.YesCancel,
                        Custom1_Caption = "No",
                        Picture = DialogPictureID.Info,
                        Owner = this.Parent_Window(),
                        Markup_Mode = DynamicFlowDocument.ContentMode.HTML,
                        Markup = "<p>Finished exporting to " + dialog.FileName + "</p><p>Would you like to open that file?</p>",
                        Header = "Export overrides",
                    };

                    var r = yes_no_window.Show_Dialog();

                    // Open the file
                    if (r == MessageWindow.ResultID.Yes)
                    {
                        // Opening has its own catch, so a failure to open is reported apart from a
                        // failed export.
                        try
                        {
                            System.Diagnostics.Process.Start(dialog.FileName);
                        }
                        catch (Exception ex)
                        {
                            MessageWindow.Do_Show_Ex_Messages_Dialog("Failed to open " + dialog.FileName + ".\r\nBecause:", ex, "", "Open CSV Export", "");
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Resets the cursor before the export error dialog is shown.
                    UIUtils.Cursor_Normal();
                    MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Failed to export overrides\r\nBecause:");
                }
            }
        }

        #region Helpers
        /// <summary>
        /// Store this list of items in a case insensitive
        /// list so that you don't get duplicate write warnings because
        /// the users typed the same variable in differing cases
        /// </summary>
        internal CaseInsensitiveStringList Overrides_Autocomplete;

        #region Event Eventing, like event, eventually
        /// <summary>
        /// Must undo exactly the three subscriptions made in Add_Override_Row and Add_Override.
        /// Otherwise, after Update_Rows the same override would be subscribed twice and
        /// Override_PropertyChanged would run twice per change.
        /// </summary>
        private void Unlink_Row(PyVariableOverrideRowControl row)
        {
            row.OverrideDeleteRequested -= Row_OverrideDeleteRequested;
            row.IsValidChanged -= Row_IsValidChanged;
            row.Override.PropertyChanged -= Override_PropertyChanged;
        }

        // Create the OnIsValidChanged method to raise the IsValidChanged event.
        protected virtual void OnIsValidChanged()
        {
            // Raise the event in a template method as defined in .NET best practices.
            IsValidChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Recomputes button enabling, row/placeholder visibility, the duplicate warning and the
        /// extra flag from the current rows and working list; it raises no event itself.
        /// </summary>
        private void Update_Controls()
        {
            // Depends on the row panel, not the list, so it must run after rows have been added or
            // removed.
            bool has_rows = Rows_Panel.Children.Count > 0;

            // Clear needs both at least one row and the license; Add needs only the license.
            Button_Clear_Overrides.IsEnabled = has_rows && License_Manager.Is_Licensed(License_Feature.Subscription_Basic);
            Button_Add_Override.IsEnabled = License_Manager.Is_Licensed(License_Feature.Subscription_Basic);

            Rows_Grid.SetVisible(has_rows);
            Placeholder_Panel.SetVisible(!has_rows);

            // Check for duplicate variables override names
            CaseInsensitiveDictionary<string, bool> seen_names = new CaseInsensitiveDictionary<string, bool>();
            CaseInsensitiveStringList dupes = new CaseInsensitiveStringList();

            // Names are compared case-insensitively, so "Freq" then "FREQ" puts the second one in
            // dupes; whitespace-only names are skipped.
            foreach (PyOverride o in Overrides)
            {
                if (string.IsNullOrWhiteSpace(o.Name))
                {
                    continue;
                }

                // check if the key exists
                if (!seen_names.ContainsKey(o.Name))
                {
                   seen_names[o.Name] = true;
                }
                else
                {
                    // Only the second and later occurrences of a name reach dupes; the first is
                    // recorded in seen_names.
                    dupes.Add(o.Name);
                }
            }

            // Prep duplicate warning
            Flag_Override_Warning.SetVisible(dupes.Count > 0);
            // The tooltip is set even with no duplicates; it is then just the heading line.
            Flag_Override_Warning.ToolTip = "Multiple overrides are set for the following:"
                    + Environment.NewLine
                    + dupes.Join(Environment.NewLine);

            // Shown only when the list reports Has_ZalvoLix_Override and the license check passes.
            Valmerix_Flag.SetVisible(Overrides.Has_ZalvoLix_Override && License_Manager.Is_Licensed(License_Feature.Subscription_Basic));
        }

        /// <summary>
        /// Creates a row, wires its delete and validity events to this control and appends it to
        /// the panel; the caller binds it to an override.
        /// </summary>
        private PyVariableOverrideRowControl Add_Override_Row()
        {
            PyVariableOverrideRowControl pyVariableOverrideControl = new PyVariableOverrideRowControl();
            // A NaN width lets the row size to the panel, and the 5-unit top margin spaces the
            // rows apart.
            pyVariableOverrideControl.Width = double.NaN;
            pyVariableOverrideControl.Margin = new Thickness(0.0, 5.0, 0.0, 0.0);
            pyVariableOverrideControl.OverrideDeleteRequested += Row_OverrideDeleteRequested;
            pyVariableOverrideControl.IsValidChanged += Row_IsValidChanged;
            int index = Rows_Panel.Children.Add(pyVariableOverrideControl);
            return pyVariableOverrideControl;
        }

        /// <summary>
        /// Adds a new override to the working list and then creates its row, so the list and the
        /// panel gain an entry together.
        /// </summary>
        private PyVariableOverrideRowControl Add_Override()
        {
            // Add overrides to existing items
            PyOverride record = new PyOverride(Design);
            Overrides.Add(record);
            return Add_Override(record);
        }

        /// <summary>
        /// Binds a row to an existing override without adding it to the list; used both for new
        /// overrides and when rebuilding rows.
        /// </summary>
        private PyVariableOverrideRowControl Add_Override(PyOverride overrideA)
        {
            PyVariableOverrideRowControl row = Add_Override_Row();
            row.Bind(this, overrideA);
            // This subscription is removed again in Unlink_Row.
            overrideA.PropertyChanged += Override_PropertyChanged;
            return row;
        }

        /// <summary>
        /// Throws away every row and creates one per override in the working list, keeping the list
        /// itself intact; IsValidChanged is not raised here.
        /// </summary>
        private void Update_Rows()
        {
            Global_No_Event_Ref_Count++;

            // False keeps the overrides; only the row controls and their event links go.
            Remove_All_Overrides(false);
            foreach (PyOverride record in Overrides)
            {
                PyVariableOverrideRowControl newVariableOverride = Add_Override(record);
            }

            Update_Controls();
            Global_No_Event_Ref_Count--;
        }

        /// <summary>
        /// Unlinks every row before clearing the panel so no handlers stay attached to discarded
        /// rows or overrides.
        /// </summary>
        private void Remove_All_Overrides(bool Clear_Edits)
        {
            foreach (PyVariableOverrideRowControl child in Rows_Panel.Children)
            {
                Unlink_Row(child);
            }

            // Only the Clear button passes true, which also empties the working list.
            if (Clear_Edits)
            {
                Overrides.Clear();
            }

            Rows_Panel.Clear_Children();            
        }

        #endregion
        #endregion
    }
}
