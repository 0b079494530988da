/*
 * Edits one Si5332C output's free-running frequency and enable state, and pushes the changes to
 * the device through the API. Bind connects the control's own Local_Frequency clock object to both
 * editors, reads the output's disable bit into its Mode, and then subscribes so that later Mode
 * edits are written back. ApplyFrequency puts a new N divider into the inactive A/B profile and
 * then switches to that profile. fFixedFrequencyValue holds the last applied frequency, which
 * CancelFrequency and a failed apply restore. Bind must run first, because the other methods use
 * the API it stores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;

using Com.ValmeRix.Timing.WPF.Controls;

using Mode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode;


namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Controls
{
    internal partial class Si3332Si5332C_Freerunning_UserControl : UserControl
    {
        // DEPENDENCY PROPERTIES
        public static DependencyProperty Fixed_Frequency_Property = DependencyProperty.Register("Fixed_Frequency", 
            typeof(bool), 
            typeof(Si3332Si5332C_Freerunning_UserControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, OnFixedFrequencyPropertyChanged));

        public static DependencyProperty Fixed_Frequency_Value_Property = DependencyProperty.Register("Fixed_Frequency_Value", 
            typeof(double), 
            typeof(Si3332Si5332C_Freerunning_UserControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None, OnFixedFrequencyValuePropertyChanged));

        public static DependencyProperty Clock_Name_Property = DependencyProperty.Register("Clock_Name",
            typeof(string),
            typeof(Si3332Si5332C_Freerunning_UserControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, OnClockNamePropertyChanged));


        // PUBLIC STUFF
        [Category("ValmeRix"), Description("Flag if the frequency is fixed and not available for user input")]
        public bool Fixed_Frequency { get { return (bool)GetValue(Fixed_Frequency_Property); } set { SetValue(Fixed_Frequency_Property, value); } }
        [Category("ValmeRix"), Description("Value to be display in case the control is set to fixed frequency")]
        public double Fixed_Frequency_Value { get { return (double)GetValue(Fixed_Frequency_Value_Property); } set { SetValue(Fixed_Frequency_Value_Property, value); } }
        [Category("ValmeRix"), Description("This is displayed in VS.NET property editor")]
        public String Clock_Name { get { return (String)GetValue(Clock_Name_Property); } set { SetValue(Clock_Name_Property, value); } }


        // CONSTRUCTOR
        public Si3332Si5332C_Freerunning_UserControl()
        {
            InitializeComponent();

            // Created once per control and kept for its lifetime; Bind attaches the editors and
            // the change handler to this same instance.
            mClockInstance = new Local_Frequency();
        }

        /// <summary>
        /// A ClockConfig whose only addition is the list of sample frequency expressions offered
        /// for input.
        /// </summary>
        private class Local_Frequency : ClockConfig
        {
            public override IEnumerable<string> Frequency_Expression_Samples
            {
                get
                {
                    // A new read-only list is built on each read.
                    return new ReadOnlyStringList(new string[] { "102.89e6", "26329.6 khz", "155.52M", "(38.88M*4)/6" });
                }
            }
        }
        
        // DEPENDENCY PROPERTY FUNCTIONS
        private static void OnFixedFrequencyPropertyChanged(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
        }

        private static void OnFixedFrequencyValuePropertyChanged(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            Si3332Si5332C_Freerunning_UserControl c = (element as Si3332Si5332C_Freerunning_UserControl);
            // The converted value becomes the baseline that ApplyFrequency compares against and
            // that CancelFrequency and failed applies restore.
            c.fFixedFrequencyValue = RationalFraction.ValueOf(c.Fixed_Frequency_Value);
        }

        private static void OnClockNamePropertyChanged(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            Si3332Si5332C_Freerunning_UserControl c = (element as Si3332Si5332C_Freerunning_UserControl);
            c.txtName.Text = c.Clock_Name;
        }
        public void Bind(Si5332Design design, Si5332API api, String outputName, int outputIndex, String name)
        {
            mAPI = api;
            mDesign = design;

            // Both editors are bound to the same clock instance, so they work on the object that
            // ApplyFrequency later reads.
            clkEditor.Bind(mClockInstance, ClockConfig.Mode_Key);
            frqControl.Bind(mDesign, mClockInstance);

            Clock_Name = name;
            mClockInstance.Name = name;

            mOutputName = outputName;
            mOutputIndex = outputIndex;

            // Seeds the clock's frequency from Fixed_Frequency_Value and locks the frequency
            // editor when the frequency is fixed.
            UpdateFreqencyInterface();
            // Needs mAPI and mOutputName to be set above, because the device read and the setting
            // name depend on them.
            QueryDisabledState();

            // Subscribed last so that the Mode assigned by QueryDisabledState is not written
            // straight back to the device.
            mClockInstance.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);
        }
        public void ApplyFrequency()
        {
            // If either the frequency has not yet changed from what the API currently has, or its Frequency_Error string is non-empty, just do nothing.
            if (RationalFraction.Equals(fFixedFrequencyValue, mClockInstance.Frequency) || mClockInstance.Frequency_Error.Any())
                return;

            // Checked only after the early return, so a fixed control whose frequency is unchanged
            // and error-free returns quietly; this throw is outside the try and reaches the
            // caller.
            if (Fixed_Frequency)
                throw new InvalidOperationException("Not allowed to modify Fixed Frequency setting.");

            try
            {
                // (1) create interface to bleh...
                var easyDUT = new Si5332EasyDUT(PartID.Si5332C, mAPI.DUT);

                var configuration = easyDUT.Read_N_Active_Configuration(mAPI.DUT, mOutputIndex);
                // Any value other than A selects A, so the new divider goes into the profile that
                // is not active, and the active one is untouched while settings are written.
                configuration = configuration == Si5332EasyDUT.ProfileConfiguration.A ? Si5332EasyDUT.ProfileConfiguration.B : Si5332EasyDUT.ProfileConfiguration.A;

                // Set N divider through easyDUT
                easyDUT.Set_N_Divider(mOutputIndex, RationalFraction.Create(Si5332Globals.Freq_VCO_Galvorio, mClockInstance.Frequency), configuration);

                // The divider is the VCO constant divided by the requested frequency, so a request
                // of one sixth of that constant gives 6; every setting the EasyDUT collected is
                // then written to the device.
                foreach (var entry in easyDUT.Settings)
                    mAPI.DUT.Write_Setting(entry.Value.ID, entry.Value.Value);

                // Done last, after every setting is written, so the new profile is selected only
                // once it is complete.
                easyDUT.Set_N_Active_Configuration(mAPI.DUT, mOutputIndex, configuration);

                // This is the frequency we want to have...
                fFixedFrequencyValue = mClockInstance.Frequency;
            }
            catch (Exception)
            {
                // If any of this has failed, put the old value back into the fixed frequency value
                // (this will notify the property editor via whatever means).
                mClockInstance.Frequency = fFixedFrequencyValue;

                // Let the user know about it in the log
                LogS("ApplyFrequency()/History.Accepted not dispatched due to apparent race issues involving threads in slave mode; sorry. Problem individuated as {0} clock id is {1}.", Clock_Name, mClockInstance.Frequency.ToFreqString());
            }
        }


        // LOCAL    FIELDS      

        private Si5332API         mAPI;
        private Si5332Design mDesign;
        private Int32 mOutputIndex; 

        private readonly Local_Frequency mClockInstance;
        private String mOutputName;
        /// <summary>
        /// Last frequency known to be in effect: set from Fixed_Frequency_Value and after a
        /// successful ApplyFrequency.
        /// </summary>
        private RationalFraction fFixedFrequencyValue;

        /// <summary>
        /// Non-zero while Clock_PropertyChanged reverts Mode after a failed write, so the change
        /// event raised by that revert is ignored and not written again.
        /// </summary>
        private int mRecursionDepth;

        public void QueryDisabledState()
        {
            // get the state of the bit
            try
            {
                UInt64 disabledInfo = this.mAPI.DUT.Read_Setting(Disabled_Setting);
                // A read of 1 maps to Enabled and any other value to Disabled; if the read fails,
                // Mode is left as it was and only a log entry is made.
                this.mClockInstance.Mode = disabledInfo == 1 ? Mode.Enabled : Mode.Disabled;
            }
            catch (Exception)
            { LogS("Disabled_Setting() for {0} query failed.", Clock_Name); }
        }

        private string Disabled_Setting
        {
            // For an output name of "0" this yields "IN_PLL0_DIS_STATE".
            get { return "IN_PLL" + mOutputName + "_DIS_STATE"; }
        }


        // GENERAL     PURPOSE
        public void CancelFrequency()
        {
            // Discards an unapplied edit by restoring the last applied frequency.
            mClockInstance.Frequency = fFixedFrequencyValue;
        }


        private void Clock_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if(args.PropertyName == ClockConfig.Mode_Key)
            {
                if (mRecursionDepth > 0)
                    return;

                try
                {
                    // Inverse of the mapping in QueryDisabledState: Disabled writes 0 and any
                    // other mode writes 1.
                    UInt64 state = this.mClockInstance.Mode == Mode.Disabled ? (UInt64)0 : (UInt64)1; 
                    this.mAPI.DUT.Write_Setting(this.Disabled_Setting, state);
                }
                catch (Exception)
                {
                    LogS("Could not configure {0} as {1}", Clock_Name, (this.mClockInstance.Mode == Mode.Disabled ? "Disabled" : "Enabled"));
                    mRecursionDepth++;
                    // Flips Mode back so the editor matches the device after the failed write; the
                    // depth counter makes the nested change event return at once.
                    mClockInstance.Mode = this.mClockInstance.Mode == Mode.Disabled ? Mode.Enabled : Mode.Disabled;
                    mRecursionDepth--;
                }
            }
        }
        private void LogS(string msg, params object[] param)
        {
            // Needs mAPI from Bind for the log's USB source.
            TimingUtils.Log(Logging.LogSource.WPF, mAPI.USB, msg, param);
        }
        private void UpdateFreqencyInterface()
        {
            // The editor is only ever disabled here and never re-enabled, and this method runs
            // only from Bind.
            if (this.Fixed_Frequency)
                this.frqControl.IsEnabled = false;
            
            mClockInstance.Frequency_Double = this.Fixed_Frequency_Value;
        }
        
    }
}
