/*
 * Edits one Python-variable override row inside a PyVariableOverridesControl. Bind links the row
 * to its parent and a PyOverride, then builds a value editor that matches what the override's name
 * resolves to. A register setting found by engineering name takes precedence, then a Python
 * variable from the design's map, and otherwise a disabled placeholder is shown. Renaming through
 * the name combo updates the override, applies defaults and rebuilds the editor. Each change in
 * Is_Valid is reported through IsValidChanged, and delete clicks are passed to listeners through
 * OverrideDeleteRequested.
 */
namespace Com.ValmeRix.Timing.Device.WPF.Controls.Internal
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Com.ValmeRix.Timing.Device.PyDesign;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Deployment;
    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;

    using Com.ValmeRix.Timing.WPF;
    using Com.ValmeRix.Timing.WPF.Misc;
    using Com.ValmeRix.Timing.WPF.Messages;
    using Com.ValmeRix.Timing.WPF.Converters;
    using Com.ValmeRix.Timing.WPF.Controls;
    using Com.ValmeRix.Timing.Device.Misc.Tag;
    using Com.ValmeRix.Timing.WPF.Misc.Tag;
    using Com.ValmeRix.Timing.Device.IO.SubRegisterGroup;
    using Com.ValmeRix.Timing.Device.Exceptions;
    using Com.ValmeRix.Timing.Device.Exceptions.EvBoard;

    using A;

    /// <summary>
    /// Interaction logic for PyVariableOverrideRowControl.xaml
    /// </summary>
    public partial class PyVariableOverrideRowControl : UserControl
    {
        private Com.ValmeRix.Timing.Device.PyDesign.PyOverride _Override;
        private PyVariableOverridesControl Control;
        /// <summary>
        /// A counter rather than a flag so that nested suppressions unwind correctly; while it is
        /// above zero, name validation is ignored, which keeps editor setup in Bind from being
        /// treated as a user rename.
        /// </summary>
        private int IgnoreChanges;
        private bool PySRC_Not_Loaded;
        /// <summary>
        /// Set when the typed name isn't in the parent's autocomplete list; it forces Is_Valid to
        /// false until the next rename clears it.
        /// </summary>
        private bool Duplicate_Name;
        /// <summary>
        /// The last validity reported, so that IsValidChanged fires only on a real change.
        /// </summary>
        private bool Prev_Is_Valid;

        public PyVariableOverrideRowControl()
        {
            this.InitializeComponent();
        }

        public event System.EventHandler OverrideDeleteRequested;

        public event System.EventHandler IsValidChanged;

        public Com.ValmeRix.Timing.Device.PyDesign.PyOverride Override
        {
            get
            {
                return this._Override;
            }
            private set
            {
                this._Override = value;
            }
        }

        /// <summary>
        /// Checks run in order: the error flags first, then a matching Python variable, which is
        /// valid whatever its value, then a register setting whose Max_Value caps
        /// DUT_Setting_Value. For example, with Max_Value 255 a value of 255 is valid and 256 is
        /// not; a name that matches neither map is invalid.
        /// </summary>
        public bool Is_Valid
        {
            get
            {
                if (this.PySRC_Not_Loaded || this.Duplicate_Name)
                {
                    return false;
                }
                if (this.Find_Primary_Var() != null)
                {
                    return true;
                }
                IRegmapSetting regSetting = this.Find_Reg_Setting();
                if (regSetting != null)
                {
                    if (this.Override.DUT_Setting_Value <= regSetting.Max_Value)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Both maps are read through the parent's Design, so they need Bind to have set Control
        /// first.
        /// </summary>
        private PyVariableMap Var_Map
        {
            get
            {
                return this.Control.Design.Py_Var_Map;
            }
        }

        private IDUTRegisterMap Reg_Map
        {
            get
            {
                return ((ISingleDeviceDesign)this.Control.Design).Reg_Map;
            }
        }
        
        public void Bind(PyVariableOverridesControl parent, Com.ValmeRix.Timing.Device.PyDesign.PyOverride overr)
        {
            this.Control = parent;
            this.Override = overr;

            // This must follow the assignments above, since Is_Valid reads Override and the
            // parent's maps; the snapshot is the baseline for Fire_IsValidChanged_As_Needed.
            this.Prev_Is_Valid = this.Is_Valid;

            this.IgnoreChanges++;
            this.Combo_Eng_Name.ItemsSource = this.Control.Overrides_Autocomplete;
            // Passing false keeps the override's existing value instead of applying defaults for
            // the resolved setting.
            this.Update_Eng_Name_Setting_Table(false);
            this.Update_Labels();
            this.IgnoreChanges--;

            // When this check fails, the whole row becomes read-only and the delete image is
            // hidden; Hidden rather than Collapsed keeps the image's space in the layout.
            IsEnabled = ZRL.CZ(WXK.EngGUI_Editing);
            if (!ZRL.CZ(WXK.EngGUI_Editing))
            {
                Image_Delete.Visibility = Visibility.Hidden;
            }
        }

        private void Image_Delete_MouseUp(System.Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.OnOverrideDeleted();
        }

        private void Combo_Eng_Name_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            EPK.BZ(JEK.ZZ(72776), new object[] { e.Value });
            string newName = e.Value == null ? "" : e.Value.ToString();
            // An unchanged name returns at once, so defaults are not applied again for the same
            // name.
            if (newName == this.Override.Name)
            {
                return;
            }
            if (this.IgnoreChanges > 0)
            {
                return;
            }

            // Cleared first so that a name rejected earlier stops counting against the row once a
            // new name is entered.
            this.Duplicate_Name = false;

            // The name is stored even when it is rejected below, so lookups and labels follow what
            // was typed.
            this.Override.Name = newName;

            // Only names in the parent's autocomplete list are accepted; any other name marks the
            // editor invalid with an error message and sets Duplicate_Name, which makes Is_Valid
            // false.
            if (!this.Control.Overrides_Autocomplete.Contains(newName))
            {
                e.IsValid = false;
                e.ErrorContent = JEK.ZZ(72831);
                this.Duplicate_Name = true;
            }

            // Passing true applies the new setting's defaults to the override before its editor is
            // rebuilt.
            this.Update_Eng_Name_Setting_Table(true);
            this.Update_Labels();
            this.Fire_IsValidChanged_As_Needed();
        }

        /// <summary>
        /// The handler is copied to a local before the null check, so an unsubscribe between the
        /// check and the call can't leave a null delegate to invoke; the row doesn't remove itself,
        /// and the listener decides what to do.
        /// </summary>
        protected virtual void OnOverrideDeleted()
        {
            EventHandler eventHandler = this.OverrideDeleteRequested;
            if (eventHandler != null)
            {
                eventHandler(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Example: if Prev_Is_Valid is true and a rename to an unknown name makes Is_Valid false,
        /// the event fires and the baseline becomes false; a second unknown name then fires
        /// nothing.
        /// </summary>
        protected virtual void Fire_IsValidChanged_As_Needed()
        {
            bool curValue = this.Is_Valid;
            EPK.BZ(JEK.ZZ(72969), new object[] { curValue });
            if (curValue != this.Prev_Is_Valid)
            {
                this.Prev_Is_Valid = curValue;
                EventHandler eventHandler = this.IsValidChanged;
                if (eventHandler != null)
                {
                    eventHandler(this, new System.EventArgs());
                }
            }
        }

        /// <summary>
        /// Returns null for a missing override or a blank name without touching the map.
        /// </summary>
        private PyVariableMap.VariableInfo Find_Primary_Var()
        {
            if (this.Override == null || System.String.IsNullOrWhiteSpace(this.Override.Name))
            {
                return null;
            }
            return this.Var_Map.Find(this.Override.Name);
        }

        /// <summary>
        /// Uses the same guard as Find_Primary_Var, but searches the register map by engineering
        /// name.
        /// </summary>
        private IRegmapSetting Find_Reg_Setting()
        {
            if (this.Override == null || System.String.IsNullOrWhiteSpace(this.Override.Name))
            {
                return null;
            }
            return this.Reg_Map.Find_By_Engineering_Name(this.Override.Name);
        }

        /// <summary>
        /// The register setting is checked first, so a name found in both maps gets the register
        /// editor and the register bank label. UpdateDefault applies the matched item's defaults to
        /// the override before the new editor binds to DUT_Setting_Value.
        /// </summary>
        private void Update_Eng_Name_Setting_Table(bool UpdateDefault)
        {
            PyVariableMap.VariableInfo pyVar = this.Find_Primary_Var();
            IRegmapSetting regSetting = this.Find_Reg_Setting();
            FrameworkElement settingControl;
            if (regSetting != null)
            {
                if (UpdateDefault)
                {
                    this.Override.Set_Defaults(regSetting);
                }

                RegisterValuePopupEdit newEdit = new RegisterValuePopupEdit();
                newEdit.Bind(this.Override, "DUT_Setting_Value", regSetting.Num_Bits);
                settingControl = newEdit;

                // NVM types other than None and NVM share one fixed label.
                switch (regSetting.NVM_Type)
                {
                    case (NVMType.None):
                        Text_Bank.Text = Strings.PyBank_None;
                        break;

                    case (NVMType.NVM):
                        Text_Bank.Text = Strings.NVMType_NVM;
                        break;

                    default:
                        Text_Bank.Text = JEK.ZZ(45499);
                        break;
                }
            }
            else if (pyVar != null)
            {
                if (UpdateDefault)
                {
                    this.Override.Set_Defaults(pyVar);
                }

                // A list of valid values takes priority over the variable's type and gives a combo
                // of the allowed values.
                if (pyVar != null && pyVar.Valid_Values != null)
                {
                    ValidValueComboEditControl newCombo = new ValidValueComboEditControl();
                    newCombo.Bind(this.Override, "DUT_Setting_Value", pyVar.Valid_Values, false, false);
                    settingControl = newCombo;
                }
                else
                {
                    // Each supported type gets its own editor bound to the same DUT_Setting_Value
                    // property; an unhandled type throws NotSupportedException.
                    switch (pyVar.Type)
                    {
                        case (PyVariableType.Bool):
                            BooleanComboEditControl newCombo = new BooleanComboEditControl {Caption_True = Strings.HW_Bool_True, Caption_False = Strings.HW_Bool_False};
                            newCombo.Bind(this.Override, "DUT_Setting_Value");
                            settingControl = newCombo;
                            break;

                        case (PyVariableType.Fraction):
                            RationalFractionControl newFraction = new RationalFractionControl();
                            newFraction.Bind(this.Override, "DUT_Setting_Value");
                            settingControl = newFraction;
                            break;

                        case (PyVariableType.Int):
                            // Set up for whole numbers: a step of 1, no decimal places, and
                            // rounding when a value is set.
                            SpinEditControl newSpin = new SpinEditControl() {Increment = 1.0, Round_When_Value_Set = true, Decimal_Places = 0};
                            newSpin.Bind(this.Override, "DUT_Setting_Value");
                            settingControl = newSpin;
                            break;

                        case (PyVariableType.Float):
                            NumericEditControl newNum = new NumericEditControl() {Format = NumericEditControl.DisplayEditFormat.Numeric};
                            newNum.Bind(this.Override, "DUT_Setting_Value");
                            settingControl = newNum;
                            break;

                        case (PyVariableType.String):
                            SiTextEdit newText = new SiTextEdit();
                            newText.Bind(this.Override, "DUT_Setting_Value");
                            settingControl = newText;
                            break;

                        default:
                            throw new System.NotSupportedException();
                    }
                }

                // The bank label follows the same three-way mapping as the register branch, but
                // keyed on the variable's PyBank.
                switch (pyVar.Bank)
                {
                    case (PyBank.NONE):
                        Text_Bank.Text = Strings.PyBank_None;
                        break;

                    case (PyBank.NVM):
                        Text_Bank.Text = Strings.NVMType_NVM;
                        break;

                    default:
                        Text_Bank.Text = JEK.ZZ(45499);
                        break;
                }
            }
            else
            {
                // When neither map matches, a disabled empty combo holds the value slot and the
                // bank text is cleared.
                settingControl = new ComboBox();
                settingControl.IsEnabled = false;
                Text_Bank.Text = "";
            }

            // Clearing first leaves exactly one editor in the panel; NaN width and height mean
            // Auto in WPF, so the editor sizes to the panel instead of to any preset size.
            this.Panel_Value.Children.Clear();
            settingControl.Width = double.NaN;
            settingControl.Height = double.NaN;
            this.Panel_Value.Children.Add(settingControl);
        }


        /// <summary>
        /// Copies the name and the override's category and type labels into the row; it is called
        /// in Bind and after each accepted name change.
        /// </summary>
        private void Update_Labels()
        {
            Combo_Eng_Name.Text = Override.Name;
            Text_Category.Text = Override.Category_Label;
            Text_Type.Text = Override.Type_Label;
        }

        /// <summary>
        /// A combo over a Python variable's Valid_Values; the override changes only the caption
        /// shown when nothing is selected.
        /// </summary>
        private class ValidValueComboEditControl : Com.ValmeRix.Timing.WPF.Controls.ComboEditControl<object>
        {
            public ValidValueComboEditControl()
            {
            }

            protected override string Caption_For_None(Com.ValmeRix.Timing.WPF.Controls.ComboEditCaptionMode mode)
            {
                return JEK.ZZ(19896);
            }
        }
    }
}
