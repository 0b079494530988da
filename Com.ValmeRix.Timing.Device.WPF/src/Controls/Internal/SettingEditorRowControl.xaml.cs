// ReSharper disable StyleCop.SA1404

#region Using Directives

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;

#endregion

namespace Com.ValmeRix.Timing.Device.WPF.Controls.Internal
{
    public partial class SettingEditorRowControl
    {
        #region Readable Properties

        /// <summary>
        /// A single row of a settings editor: the user picks a device setting by customer or
        /// engineering name, sees where the setting lives, and reads or writes its value on the
        /// device under test. Bind attaches the row to its parent editor and a SettingRow, and most
        /// members rely on settings_Editor, which is set only there. The two validation handlers
        /// keep the name combos in step through Set_Eng_Name and Set_Customer_Name, which raise
        /// Ignore_Events_Count so that their own text changes do not re-enter validation. Read and
        /// Write run device access on a worker task, then refresh the read display and button
        /// states through Sync_Write_Panel_With_Reg_Info.
        /// </summary>
        private PartID Part_ID => settings_Editor.DUT.Part_ID;

        /// <summary>
        /// Returns null when the parent has no DUT, so callers such as Bind and Find_Reg_Set can
        /// test for a missing map.
        /// </summary>
        private IDUTRegisterMap Reg_Map
        {
            get
            {
                var DUT = settings_Editor.DUT;
                return DUT == null ? default(IDUTRegisterMap) : DUT.Reg_Map;
            }
        }

        private IDUT DUT => settings_Editor.DUT;

        #endregion

        #region Events

        /// <summary>
        /// Raised through OnDeleteRequested when the delete image gets a mouse-up.
        /// </summary>
        public event EventHandler DeleteRequested;

        /// <summary>
        /// Raised only when Is_Valid differs from the value last cached in check_IsValid.
        /// </summary>
        public event EventHandler IsValidChanged;

        #endregion

        #region Public Properties

        public SettingsEditorControl.SettingRow Setting_Row { get; private set; }

        /// <summary>
        /// A name error on either combo returns false before any register lookup; otherwise the
        /// engineering name must resolve to a setting and the write value must not exceed that
        /// setting's Num_Bits.Max_Value().
        /// </summary>
        public bool Is_Valid
        {
            get
            {
                if (has_Name_Error || has_EngName_Error)
                {
                    return false;
                }

                var reg_Set = Find_Reg_Set();
                // ReSharper disable once ConvertIfStatementToReturnStatement
                return reg_Set != null && Setting_Row.Write_Value <= reg_Set.Num_Bits.Max_Value();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Builds only the visual tree, with none of the focus, Loaded or popup wiring done by the
        /// other constructor.
        /// </summary>
        public SettingEditorRowControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pass false for a row the user has just added, so Loaded gives it keyboard focus. The
        /// disabled, empty read placeholder stands in for Edit_Read until a value has been read.
        /// </summary>
        public SettingEditorRowControl( bool existing )
        {
            InitializeComponent();

            is_New = !existing;

            Combo_Read_Placeholder.IsEnabled = false;
            Combo_Read_Placeholder.EditValue = "";

            Loaded += SettingEditorRowControl_Loaded;

            // Remembering the last focused name column lets the next new row put focus in that
            // same column.
            Combo_Customer_Name.GotFocus += ( c, e ) =>
            {
                settings_Editor.Prefs.Last_Focused_Name_Editor = SettingsEditorControl.NameType.Customer;
            };

            Combo_Eng_Name.GotFocus += ( c, e ) =>
            {
                settings_Editor.Prefs.Last_Focused_Name_Editor = SettingsEditorControl.NameType.Engineering;
            };

            Edit_Read.Auto_Popup_On_Keyboard_Focus = true;
            Edit_Write.Auto_Popup_On_Keyboard_Focus = true;
        }

        #endregion

        #region Event Handling

        private void SettingEditorRowControl_Loaded( object sender, RoutedEventArgs e )
        {
            if (is_New)
            {
                // The engineering combo is chosen only if it was last focused and engineering
                // names are shown, so a hidden column never receives focus.
                if (settings_Editor.Prefs.Last_Focused_Name_Editor == SettingsEditorControl.NameType.Engineering && settings_Editor.Show_Eng_Names)
                {
                    Combo_Eng_Name.Focus();
                }
                else
                {
                    Combo_Customer_Name.Focus();
                }
            }
        }

        #endregion

        #region Non-Public Properties

        /// <summary>
        /// Holds the last value read from the device; Edit_Read binds to its Value, and
        /// Set_Eng_Name resets it to zero when the name changes.
        /// </summary>
        private ReadValue read_Value = new ReadValue();

        #endregion

        #region Other Non-Public Data

        private SettingsEditorControl settings_Editor;
        /// <summary>
        /// A counter rather than a flag, so nested suppression (Set_Customer_Name called inside
        /// Set_Eng_Name) unwinds correctly; the validation handlers return early while it is above
        /// zero.
        /// </summary>
        private int Ignore_Events_Count;
        /// <summary>
        /// Last customer name pushed into the combo; customer validation skips text equal to it.
        /// </summary>
        private string Old_Customer_Name;
        /// <summary>
        /// While true, the read editor stays hidden behind the placeholder; only a successful Read
        /// clears it.
        /// </summary>
        private bool needs_Read_After_Write = true;

        #endregion

        #region Public Methods

        /// <summary>
        /// check_IsValid is seeded from the bound row so the first Fire_IsValidChanged_As_Needed
        /// compares against that state. Events are suppressed while the combos are filled so
        /// setting their Text does not trigger validation.
        /// </summary>
        public void Bind( SettingsEditorControl parent, SettingsEditorControl.SettingRow row )
        {
            settings_Editor = parent;

            Setting_Row = row;
            check_IsValid = Is_Valid;

            if (settings_Editor.Show_Cust_Names)
            {
                Combo_Customer_Name.ItemsSource = settings_Editor.CustValues;
            }

            Set_Col_Visibility();

            Ignore_Events_Count++;
            Combo_Eng_Name.ItemsSource = settings_Editor.EngValues;
            Combo_Eng_Name.Text = row.ID;

            var reg_Map = Reg_Map;
            // An unknown ID or a missing map gives a blank customer name instead of a lookup.
            if (reg_Map == null || !reg_Map.Has_Setting(row.ID))
            {
                Set_Customer_Name( "" );
            }
            else
            {
                Set_Customer_Name( Reg_Map.Customer_Display_Name( Part_ID, row.ID ) );
            }

            Sync_Location_And_Type_Labels_To_Reg_Info();
            Sync_Write_Panel_With_Reg_Info();

            Ignore_Events_Count--;
        }

        public void Set_Col_Visibility()
        {
            settings_Editor.Set_Col_Visibility( Column );
        }

        #endregion

        private bool has_Been_Auto_Read;
        /// <summary>
        /// Last Is_Valid value reported, compared by Fire_IsValidChanged_As_Needed.
        /// </summary>
        private bool check_IsValid;
        private bool has_Name_Error;
        private bool has_EngName_Error;
        private bool is_New;

        /// <summary>
        /// Row, value holder and ID are captured before the await, so if the engineering name
        /// changes during the read, say from A to B, the value read for A is dropped. On failure
        /// the row is marked as needing a read, the panel is refreshed and the exception is
        /// rethrown.
        /// </summary>
        public async Task Read()
        {
            try
            {
                var reg_Setting = Setting_Row;
                var value_Holder = read_Value;
                var reg_ID = reg_Setting.ID;
                // The device read runs on the thread pool so the UI stays responsive; the code
                // after the await updates bound values and controls.
                var value = await Task.Run( () => Read_Setting_Value() );

                if (reg_Setting.ID != reg_ID)
                {
                    return;
                }

                value_Holder.Value         = value;
                reg_Setting.Read_Value     = value;
                needs_Read_After_Write     = false;
                has_Been_Auto_Read         = true;
                Sync_Write_Panel_With_Reg_Info();
            }
            catch (Exception ex)
            {
                needs_Read_After_Write     = true;
                Sync_Write_Panel_With_Reg_Info();
                throw ex;
            }
        }

        /// <summary>
        /// Exceptions from the write or the read-back pass to the caller; the read-back happens
        /// only when the Read_Back_After_Write preference is set.
        /// </summary>
        public async Task Write()
        {
            await Task.Run( () => Write_Setting_Value() );

            if (settings_Editor.Prefs.Read_Back_After_Write)
            {
                await Read();
            }
        }

        /// <summary>
        /// Value is stored under Value_Key, the same key Edit_Read.Bind receives as the property
        /// name.
        /// </summary>
        [Serializable]
        public class ReadValue : NotifyPropertyChanged
        {
            public static string Value_Key = "Value";

            public ulong Value
            {
                get { return Get<ulong>( Value_Key ); }
                set { Set( Value_Key, value ); }
            }
        }

        #region Event Handling

        private void Image_Delete_MouseUp( object sender, MouseButtonEventArgs e )
        {
            OnDeleteRequested();
        }

        /// <summary>
        /// Accepts a blank entry, which clears the engineering name; a "RAW: " prefix followed by a
        /// known engineering name, for example "RAW: X" giving "X" through Substring(5); or a known
        /// customer name. Anything else is flagged as an error.
        /// </summary>
        private void Combo_Customer_Name_Validate( object sender, ValidationEventArgs e )
        {
            if (Ignore_Events_Count > 0 || !settings_Editor.Show_Cust_Names)
            {
                return;
            }

            var value = e.Value == null ? "" : e.Value.ToString();
            if (value == Old_Customer_Name)
            {
                return;
            }

            // Cleared first so a corrected entry removes an earlier error.
            has_Name_Error = false;

            Set_Customer_Name( value );

            try
            {
                if (string.IsNullOrWhiteSpace( value ))
                {
                    Set_Eng_Name( "" );
                }
                else if (value.StartsWith( "RAW: "))
                {
                    var engName = value.Substring(5);
                    if (settings_Editor.EngValues.Contains( engName ))
                    {
                        Set_Eng_Name( engName );

                    }
                    else
                    {
                        throw new Exception( "Invalid RAW name." );
                    }
                }
                else if (settings_Editor.CustValues.Contains( value ))
                {
                    Set_Eng_Name( Reg_Map.Engineering_Name( Part_ID, value ) );
                }
                else
                {
                    throw new Exception( "Customer name not found." );
                }
            }
            catch (Exception ex)
            {
                // Both the exceptions thrown above and any from the map lookup land here; the
                // engineering name is cleared and the message becomes the validation error.
                has_Name_Error = true;
                Set_Eng_Name( "" );
                e.IsValid      = false;
                e.ErrorContent = ex.Message;
            }

            Sync_Write_Panel_With_Reg_Info();
            Fire_IsValidChanged_As_Needed();
        }

        /// <summary>
        /// Returns at once when the entered name equals the current ID. An unknown name is flagged;
        /// a known name gets a customer display name only when the part has a customer name map,
        /// otherwise the customer combo is left as it was.
        /// </summary>
        private void Combo_Eng_Name_Validate( object sender, ValidationEventArgs e )
        {
            if (Ignore_Events_Count > 0)
            {
                return;
            }

            var value = e.Value == null ? "" : e.Value.ToString();

            if (value == Setting_Row.ID.ToString())
            {
                return;
            }

            has_EngName_Error = false;

            Set_Eng_Name( value );

            if (string.IsNullOrWhiteSpace( value ))
            {
                Set_Customer_Name( "" );
            }
            else if (!settings_Editor.EngValues.Contains( value ))
            {
                e.IsValid         = false;
                e.ErrorContent    = "Invalid Name Or RAW_xxx";
                has_EngName_Error = true;
                Set_Customer_Name( "" );
            }
            else if (Reg_Map.Has_Customer_Name_Map( Part_ID ))
            {
                Set_Customer_Name( Reg_Map.Customer_Display_Name( Part_ID, value ) );
            }

            Sync_Write_Panel_With_Reg_Info();
            Fire_IsValidChanged_As_Needed();
        }

        /// <summary>
        /// Nothing awaits an async void handler, so failures are caught here and shown in a dialog.
        /// </summary>
        private async void Button_Read_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                await Read();
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Read Failed", "");
            }
        }

        private async void Button_Write_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                await Write();
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Write Failed", "");
            }
        }

        protected virtual void OnDeleteRequested()
        {
            DeleteRequested?.Invoke( this, new EventArgs() );
        }

        /// <summary>
        /// Only a real change of ID resets the read and write values and marks the row as needing a
        /// read. A row being restored then reads once if Auto_Read_On_Load is set, clearing
        /// Restoring; other rows read when a read is needed and Auto_Read_On_ID_Change is set. Both
        /// cases require the name to resolve to a setting.
        /// </summary>
        private void Set_Eng_Name( string value )
        {
            try
            {
                Ignore_Events_Count++;

                if (Setting_Row.ID != value)
                {
                    read_Value.Value    = 0;
                    // ReSharper disable once ArrangeAccessorOwnerBody
                    Setting_Row.Write_Value = 0;
                    needs_Read_After_Write = true;
                }

                Combo_Eng_Name.Text = Setting_Row.ID = value;

                Sync_Location_And_Type_Labels_To_Reg_Info();
                Sync_Write_Panel_With_Reg_Info();

                if (Setting_Row.Restoring)
                {
                    Setting_Row.Restoring = false;

                    if (settings_Editor.Prefs.Auto_Read_On_Load && Find_Reg_Set() != null)
                    {
                        #pragma warning disable 4014 // don't need a task's result
                        // The task is not awaited, so Set_Eng_Name returns before the read
                        // finishes.
                        Read();
                        #pragma warning restore 4014
                    }
                }
                else if (needs_Read_After_Write)
                {
                    if( settings_Editor.Prefs.Auto_Read_On_ID_Change && Find_Reg_Set() != null )
                    {
                        #pragma warning disable 4014 // don't need a task's result
                        Read();
                        #pragma warning restore 4014
                    }
                }
            }
            finally
            {
                Ignore_Events_Count--;
            }
        }

        private void Set_Customer_Name( string value )
        {
            // Old_Customer_Name is updated together with the text so that a later validation of
            // the same text is skipped.
            Ignore_Events_Count++;
            Combo_Customer_Name.Text = Old_Customer_Name = value;
            Ignore_Events_Count--;
        }

        protected virtual void Fire_IsValidChanged_As_Needed()
        {
            var isValid = Is_Valid;
            if (isValid != check_IsValid)
            {
                check_IsValid = isValid;
                IsValidChanged?.Invoke( this, new EventArgs() );
            }
        }

        #endregion

        #region Non-Public Methods

        /// <summary>
        /// Returns null when there is no row, the ID is blank or there is no register map;
        /// otherwise looks the setting up by engineering name.
        /// </summary>
        private IRegmapSetting Find_Reg_Set()
        {
            if (Setting_Row == null || string.IsNullOrWhiteSpace( Setting_Row.ID ))
            {
                return null;
            }
            return Reg_Map?.Find_By_Engineering_Name( Setting_Row.ID );
        }

        private void Sync_Location_And_Type_Labels_To_Reg_Info()
        {
            var reg = Find_Reg_Set();

            // With no setting the labels are cleared and the editors are not rebound, so they keep
            // any earlier binding.
            if (reg == null)
            {
                Lbl_NVM.Text      = "";
                Lbl_Location.Text = "";
                Lbl_Type.Text     = "";

                return;
            }

            Edit_Write.Bind( Setting_Row, nameof( Setting_Row.Write_Value ),reg.Num_Bits );
            Edit_Read.Bind( read_Value, ReadValue.Value_Key, reg.Num_Bits );

            // NVM shows "NVM", RAM_One_Time_Write shows "OTW", and every other type shows "RAM".
            switch (reg.NVM_Type)
            {
                case NVMType.NVM:
                {
                    Lbl_NVM.Text = "NVM";
                    break;
                }
                case NVMType.RAM_One_Time_Write:
                {
                    Lbl_NVM.Text = "OTW";
                    break;
                }
                default:
                {
                    Lbl_NVM.Text = "RAM";
                    break;
                }
            }

            Lbl_Location.Text = reg.Location_Label();
            Lbl_Type.Text     = reg.Type_Label( false );
        }

        /// <summary>
        /// The read editor shows only when a setting is found and a read is current. The write
        /// editor and write button are disabled for read-only settings, and all three controls are
        /// disabled when there is no setting.
        /// </summary>
        private void Sync_Write_Panel_With_Reg_Info()
        {
            var reg = Find_Reg_Set();

            if (reg == null || needs_Read_After_Write)
            {
                Combo_Read_Placeholder.Visibility = Visibility.Visible;
                Edit_Read.Visibility  = Visibility.Collapsed;
            }
            else
            {
                Combo_Read_Placeholder.Visibility = Visibility.Collapsed;
                Edit_Read.Visibility  = Visibility.Visible;
            }

            if (reg == null)
            {
                Edit_Write.IsEnabled = Button_Read.IsEnabled = Button_Write.IsEnabled = false;
            }
            else
            {
                Edit_Write.IsEnabled = !reg.Is_Read_Only;
                Button_Write.IsEnabled = !reg.Is_Read_Only;
                Button_Read.IsEnabled        = true;
            }
        }

        /// <summary>
        /// Called on a worker task by Read; it uses the row's ID at the moment it runs.
        /// </summary>
        private ulong Read_Setting_Value()
        {
            return DUT.Read_Setting( Setting_Row.ID );
        }

        private void Write_Setting_Value()
        {
            DUT.Write_Setting( Setting_Row.ID, Setting_Row.Write_Value );
        }

        #endregion
    }
}
