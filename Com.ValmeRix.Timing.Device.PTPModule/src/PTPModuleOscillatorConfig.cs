/*
 * Holds the oscillator part of a PTP module config as editor properties: the oscillator choice, a
 * main and a startup time constant for both master and slave, and a holdover period, each read and
 * written through Get_Property and Set_Property. The oscillator choice controls which fields
 * appear. Add_Hide_Conditions registers one hide rule for each of the four time constants, and
 * each rule is true unless the choice is Custom. The RefreshProperties.All mark on Oscillator
 * makes the editor re-run those rules after a change. The rules are stored as delegates, so they
 * read the current choice each time they run.
 */
using Com.ValmeRix.Timing.Device.Misc;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    /// <summary>
    /// Oscillator settings. The time constants are shown only for a custom oscillator.
    /// </summary>
    public class PTPModuleOscillatorConfig : AccuTimeConfigurableProperty<PTPModuleOscillatorConfig>
    {

        /// <summary>
        /// Changing this value refreshes the editor, so the four time constants appear or disappear
        /// with it.
        /// </summary>
        [Category("Oscillator")]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Oscillator Selection",
            Description = "The EVB contains an onboard TCXO that is the default selection. If you have an add-on " +
                        "OCXO board that will plug into the M88, select that here. For your system board configuration, select " +
                        "Custom and supply the required parameters of your chosen oscillator.")]
        [DefaultValue(MxxOscillator.OnboardTCXO)]
        public MxxOscillator Oscillator { get => Get_Property<MxxOscillator>(); set => Set_Property(value); }

        /// <summary>
        /// Declared default is 100 s, and the range admits 0 up to Int32.MaxValue. When
        /// Slave_Startup_Time_Constant is 0 it falls back to this value, so changing this also
        /// changes the startup constant. For example, Main 100 with Startup 0 gives a 100 s startup
        /// constant.
        /// </summary>
        [Category("Oscillator")]
        [Display(Name = "Slave Main Time Constant",
            Description = "Defines the slave main time constant used by the control algorithm, in seconds.  " +
                        "A longer time constant makes the oscillator frequency change more slowly and less " +
                        "responsive to changes in an environment, such as the temperature or the network delays. " +
                        "For networks with low packet delay variation a short time constant (e.g. 30 sec) can be used. " +
                        "For networks with unknown or high traffic load it is better to use long time constant (e.g. 300 sec).")]
        [Range(0, Int32.MaxValue)]
        [DefaultValue(100)]
        public Int32 Slave_Main_Time_Const { get => Get_Property<Int32>(); set => Set_Property(value); }

        /// <summary>
        /// 0 means the main time constant is also used during startup. For example, Main=300 and
        /// Startup=0 gives a startup phase of 300 s.
        /// </summary>
        [Category("Oscillator")]
        [Display(Name = "Slave Startup Time Constant",
            Description = "Defines the slave time constant used during the period of obtaining a preliminary synchronization (startup phase). " +
                        "It is expressed in seconds. If this field is set to 0 the main time constant will be used. " +
                        "This parameter can help to shorten the synchronization time when the long main time constant is required. " +
                        "But too short values may lead to unwanted oscillations which increase the total synchronization time and " +
                        "eliminate any positive effects of shorter time constant.")]
        [Range(0, Int32.MaxValue)]
        [DefaultValue(0)]
        public Int32 Slave_Startup_Time_Constant { get => Get_Property<Int32>(); set => Set_Property(value); }

        /// <summary>
        /// Declared default is 3 s, against 100 s for the slave main constant, with the same 0 to
        /// Int32.MaxValue range. Unlike Oscillator it has no RefreshProperties mark, and no hide
        /// rule in this class reads it, so editing it changes no field's visibility.
        /// </summary>
        [Category("Oscillator")]
        [Display(Name = "Master Main Time Constant",
            Description = "Defines the master main time constant used by the control algorithm, in seconds.  " +
                        "A longer time constant makes the oscillator frequency change more slowly and less " +
                        "responsive to changes in an environment, such as the temperature or the network delays. " +
                        "For networks with low packet delay variation a short time constant (e.g. 30 sec) can be used. " +
                        "For networks with unknown or high traffic load it is better to use long time constant (e.g. 300 sec).")]
        [Range(0, Int32.MaxValue)]
        [DefaultValue(3)]
        public Int32 Master_Main_Time_Const { get => Get_Property<Int32>(); set => Set_Property(value); }

        /// <summary>
        /// This works the same way as the slave constant: 0 means Master_Main_Time_Const, default
        /// 3, is also used at startup.
        /// </summary>
        [Category("Oscillator")]
        [Display(Name = "Master Startup Time Constant",
            Description = "Defines the master time constant used during the period of obtaining a preliminary synchronization (startup phase). " +
                        "It is expressed in seconds. If this field is set to 0 the main time constant will be used. " +
                        "This parameter can help to shorten the synchronization time when the long main time constant is required. " +
                        "But too short values may lead to unwanted oscillations which increase the total synchronization time and " +
                        "eliminate any positive effects of shorter time constant.")]
        [Range(0, Int32.MaxValue)]
        [DefaultValue(0)]
        public Int32 Master_Startup_Time_Const { get => Get_Property<Int32>(); set => Set_Property(value); }


        /// <summary>
        /// No hide rule in this class names this property, so it stays visible under every
        /// oscillator choice, unlike the time constants. The Range upper bound is
        /// double.PositiveInfinity, but the Int32 type still caps the stored value at
        /// Int32.MaxValue. The description gives the value in seconds, with a lower bound of 0 and
        /// a declared default of 1000.
        /// </summary>
        [Category("Oscillator")]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Holdover Period",
            Description = "Defines the maximum time (in seconds) that the clock stays in holdover state. After this, the clock switches to the FREE state.")]
        [Range(0, double.PositiveInfinity)]
        [DefaultValue(1000)]
        [PTPAdvancedFeature()]
        public Int32 Holdover_Period { get => Get_Property<Int32>(); set => Set_Property(value); }

        /// <summary>
        /// The local function captures this, and passing it as a delegate defers the read, so the
        /// rules follow later edits to Oscillator instead of the value held at registration. This
        /// class adds no rule for Oscillator or Holdover_Period.
        /// </summary>
        protected override void Add_Hide_Conditions()
        {
            // The four time constants are hidden for the built-in oscillator choices and are
            // edited only under Custom.
            Boolean OscillatorIsntCustom() => Oscillator != MxxOscillator.Custom;
            // One delegate serves all four rules. The keys come from nameof, so each rule stays
            // tied to the property it names if that property is renamed.
            Prop_Condition_Dict.Add(nameof(Master_Main_Time_Const), OscillatorIsntCustom);
            Prop_Condition_Dict.Add(nameof(Master_Startup_Time_Const), OscillatorIsntCustom);
            Prop_Condition_Dict.Add(nameof(Slave_Main_Time_Const), OscillatorIsntCustom);
            // This property's name ends in Constant rather than Const. nameof yields the declared
            // name, so the key still matches the property.
            Prop_Condition_Dict.Add(nameof(Slave_Startup_Time_Constant), OscillatorIsntCustom);
        }
    }
}
