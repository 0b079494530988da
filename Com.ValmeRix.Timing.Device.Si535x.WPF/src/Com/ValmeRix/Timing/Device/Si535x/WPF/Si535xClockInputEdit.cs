/*
 * A combo box for picking a clock input of an Si535x design, bound to one named property of the
 * design's configuration. Bind stores the design and property name, subscribes to configuration
 * changes, then runs Update_Inputs and Update_Feature_Enable; both read the stored design, so Bind
 * must run before any change event or selection change reaches them. Update_Inputs rebuilds the
 * item list from the configured inputs and handles one fixed part grade specially.
 * Update_Feature_Enable ties the enabled state and Input_Needed to the spread spectrum or VCXO
 * switch chosen by Feature, unless Always_Enabled is set.
 */
using Com.ValmeRix.Timing.WPF.Controls;
using A;
using System.Linq;
using System;
using Com.ValmeRix.Timing.Misc;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
    public class Si535xClockInputEdit : ComboEditControl<Si535xClockInputConfig>
    {
        public Si535xClockInputEdit()
        {
            // this Input_Needed is set or reset in Update_Feature_Enable()
            // iff Feature is a valid feature enable switch. (vcxo or spread spectrum)
            this.Input_Needed = false;
        }

        /// <summary>
        /// The text the markup gives the combo, shown as its tooltip.
        /// </summary>
        public string Label_Text
        {
            // Yields null whenever the tooltip holds something other than a string.
            get { return this.ToolTip as string; }
            set { this.ToolTip = value; }
        }

        #region Feature ClockOutputFeature
        private ClockOutputFeature feature;

        /// <summary>
        /// This Tie in Clock Input to the disable Flag of a certain feature... 
        /// </summary>
        public ClockOutputFeature Feature
        {
            get
            {
                return feature;
            }
            set
            {
                feature = value;
            }
        }
        #endregion Feature ClockOutputFeature

        #region Always_Enabled bool
        private bool always_enabled;
        /// <summary>
        /// If Always_Enabled then it's not possible to lock this control to a feature switch.
        /// </summary>
        public bool Always_Enabled
        {
            get
            {
                return always_enabled;
            }
            set
            {
                always_enabled = value;
            }
        }
        #endregion Always_Enabled bool

        #region Inputs binding

        private Si535xDesign design;
        private string property_name;

        /// <summary>
        /// Bind the control to the given property, the control will watch over device Grade, the feature enables switches, and the Inputs property
        /// </summary>
        public void Bind(Si535xDesign design, string property_name)
        {
            this.design = design;
            // Registered through the weak-handler helper, so configuration changes on Inputs or
            // the two feature switches reach this control.
            this.design.Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);
            this.property_name = property_name;
            // Order matters: Update_Feature_Enable runs second, so unless Always_Enabled is set,
            // its enabled state replaces whatever Update_Inputs just set.
            Update_Inputs();
            Update_Feature_Enable();
        }

        /// <summary>
        /// Handling both Grade and Inputs
        /// </summary>
        private void Update_Inputs()
        {
            // For this one fixed grade with no input in User mode, the combo gets an empty list
            // and is disabled, with no input required.
            if (design.Part_Grade_Fixed == PFF.ZZ(10823))
            {
                if ((from i in (design.Config.Inputs.Items) where i.Mode == ClockConfigMode.User select i).Count() < 1)
                {
                    // inactive if there is no user clock
                    Init(new Si535xClockInputConfig[0], false, false, null);
                    this.IsEnabled = false;
                    this.Input_Needed = false;
                    return;
                }
            }

            Bind(design.Config, property_name, design.Config.Inputs, false, false);
            // A single configured input is selected right away.
            if (design.Config.Inputs.Count == 1)
            {
                Select(design.Config.Inputs[0]);
            }
            if (design.Part_Grade_Fixed == PFF.ZZ(10823))
            {
                // With exactly one User-mode input there is nothing to choose, so the combo is
                // disabled; with two or more it is enabled. Other grades leave IsEnabled untouched
                // here.
                if ((from i in (design.Config.Inputs.Items) where i.Mode == ClockConfigMode.User select i).Count() == 1)
                {
                    this.IsEnabled = false;
                    return;
                }
                this.IsEnabled = true;
            }
        }

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Two specific property names trigger only a feature re-check; the Inputs key instead
            // triggers a full rebuild of the items.
            if (args.PropertyName == PFF.ZZ(17842) || args.PropertyName == PFF.ZZ(17905))
            {
                Update_Feature_Enable();
                return;
            }
            if (args.PropertyName == DesignConfig<Si535xDesign, Si535xClockInputConfigList, Si535xClockOutputConfigList>.Inputs_Key)
            {
                Update_Inputs();
            }
        }

        protected override void OnSelectedItemChanged()
        {
            base.OnSelectedItemChanged();
            // Input_Needed depends on whether the selection is empty, so it is recomputed after
            // each selection change.
            Update_Feature_Enable();
        }

        #endregion Inputs binding

        #region Combobox Presentation

        protected override string Caption_Fixed(ComboEditCaptionMode mode, Si535xClockInputConfig item)
        {
            // Two specific item names get replacement captions; every other item falls back to the
            // base caption.
            if (item.Name == PFF.ZZ(19649))
                return PFF.ZZ(19656);
            if (item.Name == PFF.ZZ(19667))
                return PFF.ZZ(19674);

            return base.Caption_Fixed(mode, item);
        }

        #endregion Combobox Presentation

        #region Consistency

        protected override string Caption_For_None(ComboEditCaptionMode mode)
        {
            return PFF.ZZ(13147);
        }

        private void Update_Feature_Enable()
        {
            // Returning here leaves IsEnabled and Input_Needed as Update_Inputs and the
            // constructor left them.
            if (Always_Enabled) return;

            bool enabled = false;

            // Any Feature other than these two leaves enabled false, disabling the combo. Example:
            // Feature VCXO, Vcxo_Feature_Enabled true and no selection gives IsEnabled true and
            // Input_Needed true.
            switch (Feature)
            {
                case ClockOutputFeature.SpreadSpectrum:
                    enabled = design.Config.Spread_Spectrum_Feature_Enabled;
                    break;
                case ClockOutputFeature.VCXO:
                    enabled = design.Config.Vcxo_Feature_Enabled;
                    break;
            }

            this.IsEnabled = enabled;
            this.Input_Needed = enabled && Selection.Is_None;
        }
        #endregion Consistency

        #region ComboEditControl abstract

        protected override bool Value_Equals(Si535xClockInputConfig fixed_item, object property_value)
        {
            // Matching uses only Input_Clock_Type, so items with the same type match the property
            // value even if other fields differ; the cast assumes the value is an
            // Si535xClockInputConfig.
            return ((Si535xClockInputConfig)property_value).Input_Clock_Type == fixed_item.Input_Clock_Type;
        }
        #endregion ComboEditControl abstract
    }
}
