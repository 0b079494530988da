/*
 * Provides a drop-down editor for the feature setting of one named clock output in an Si535x
 * design. Bind looks up the output, subscribes to property changes on both the design config and
 * the output, and calls Reinit, which rebuilds the choice list from the clock mode, part grade,
 * part ID and enabled spread-spectrum or VCXO features. Bind must run before any rebuild or
 * caption that reads the design. Set_Bound_Member writes the user's pick back to the output's
 * Features while keeping its ENABLED bit.
 */
using DevExpress.Xpf.Editors;
using A;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF.Controls
{
    internal class ClockOutputEditControl : ComboEditControl<ClockOutputFeature>, IBindClock<Si535xDesign>
    {
        private Si535xDesign design;
        private Si535xClockOutputConfig clock;

        public ClockOutputEditControl() { }

        public void Bind(Si535xDesign design, string clock_name)
        {
            this.design = design;

            // If no output has this name, the method returns before subscribing or building items,
            // so the control stays empty.
            this.clock = design.Config.Outputs.Find_By_Name(clock_name);
            if (this.clock == null)
                return;

            // Subscribing to both objects means changes to relevant config fields or to the
            // output's mode rebuild the choices.
            this.design.Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);
            this.clock.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);

            this.Reinit();
        }

        protected override void Set_Bound_Member(object value)
        {
            var fractional_value = (ClockOutputFeature)value;
            var int_value = Bound_Member.Cast<ClockOutputFeature>();

            // Clears every feature bit except ENABLED, then combines in the selection: a stored
            // ENABLED|SpreadSpectrum becomes ENABLED|VCXO when VCXO is picked.
            int_value &= ClockOutputFeature.ENABLED;
            int_value = int_value.SetFlags(fractional_value,true);

            Bound_Member.Set_Value(int_value);
        }

        protected override bool Value_Equals(ClockOutputFeature fixed_item, object property_value)
        {
            // An item matches only when the stored value equals it exactly as a boxed enum.
            return Equals(property_value, fixed_item);
        }

        private void Clock_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only a mode change alters this output's choices; other output properties are
            // ignored.
            if (args.PropertyName == ClockConfig.Mode_Key)
                Reinit();
        }
        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only these config properties affect the item list or its enabled state; any other
            // name is ignored.
            switch (args.PropertyName)
            {
                case nameof(design.Config.Spread_Spectrum_Feature_Enabled):
                case nameof(design.Config.Vcxo_Feature_Enabled):
                case Si535xField.Intrinsic_Nominal_Frequency_Key:
                case Si535xField.In_0_Signal_Format_Key:
                case Si535xField.In_1_Signal_Format_Key:
                case Si535xField.In_2_Signal_Format_Key:
                case Si535xField.In_3_Signal_Format_Key: Reinit(); break;
            }
        }

        private void Reinit()
        {
            // The previous binding is dropped before the list is rebuilt.
            this.Unbind();

            if (clock.Mode == ClockConfigMode.FIXEDTIMINGELEMENT)
            {
                // A fixed-timing-element clock gets an empty list and is disabled; its None
                // caption reads "FTE Clock".
                this.Init(new ClockOutputFeature[0], false, false, null);
                this.IsEnabled = false;
            }
            else
            {
                Init_For_Flexible_Clock();
            }
        }

        private void Init_For_Flexible_Clock()
        {
            // Grade M parts offer the two divider choices, and all other grades offer intrinsic,
            // spread-spectrum and VCXO choices.
            if(design.Part_Grade_Fixed==PartGrade.M)
                Init_For_Grade_M_Clock();
            else
                Init_For_Grade_A_B_Clock();
        }
        private void Init_For_Grade_M_Clock()
        {
            var items = new List<ClockOutputFeature>();
            IsEnabled = true;

            items.Add(ClockOutputFeature.FOD);
            items.Add(ClockOutputFeature.OUTPUT_DIVIDER);

            Bind(clock, nameof(Si535xClockOutputConfig.Features), items);
        }
        private void Init_For_Grade_A_B_Clock()
        {
            var items = new List<ClockOutputFeature> { ClockOutputFeature.None };

            if (design.Config.Spread_Spectrum_Feature_Enabled || design.Meta.Is_SS_Pin_Enabled)
                items.Add(ClockOutputFeature.SpreadSpectrum);

            // VCXO is offered only on the Si5348 and Si5345, and only when the feature is enabled
            // in the config.
            if (design.Part_ID == Device.Misc.PartID.Si5348 || design.Part_ID == Device.Misc.PartID.Si5345)
                if (design.Config.Vcxo_Feature_Enabled)
                    items.Add(ClockOutputFeature.VCXO);

            // A count of 3 means both SSC and VCXO were added, so None is dropped and two choices
            // remain; with only SSC the list stays None plus SSC.
            if (items.Count == 3) // There are more than just the default items (Intrinsic)...
                items.Remove(ClockOutputFeature.None); // ... remove default Intrisinc

            // With only None in the list there is nothing to choose, so the control is disabled.
            IsEnabled = items.Count > 1 && clock.Mode != ClockConfigMode.FIXEDTIMINGELEMENT;

            Bind(clock, nameof(Si535xClockOutputConfig.Features), items);
        }

        protected override string Caption_For_None(ComboEditCaptionMode mode)
        {
            // Until Bind finds an output, the base caption is used.
            if (clock != null) 
                return clock.Mode==ClockConfigMode.FIXEDTIMINGELEMENT ? "FTE Clock" : "Disabled";
            else
                return base.Caption_For_None(mode);
        }

        protected override string Caption_Fixed(ComboEditCaptionMode mode, ClockOutputFeature item)
        {
            if (item == ClockOutputFeature.SpreadSpectrum) return "SSC";
            if (item == ClockOutputFeature.VCXO) return "VCXO";
            if (item == ClockOutputFeature.None)
            {
                return design.Part_Grade_Fixed==PartGrade.M ? "Options (Forced by Part Grade)" : "Intrinsic";
            }

            if (item == ClockOutputFeature.FOD) return FOD_Caption();
            if (item == ClockOutputFeature.OUTPUT_DIVIDER) return OD_Caption();

            return base.Caption_Fixed(mode, item);
        }

        private string FOD_Caption()
        {
            var result = "Fractional Output Divider (FOD)";
            var applied = string.Empty;

            // Without Meta the caption ends in an empty "(Source: )"; with spread spectrum on, " *
            // INOFF" follows the input name.
            if (design?.Meta != null)
            {
                applied += design.Meta.Input_Name(design.Config.Spread_Spectrum_Source);
                if (design.Meta.Is_SS_Pin_Enabled || design.Config.Spread_Spectrum_Feature_Enabled)
                    applied += " * INOFF";
            }

            return result + $" (Source: {applied})";
        }
        private string OD_Caption()
        {
            var result = "Common Output Divider (OUT)";

            // The source suffix is left out when Meta is null.
            if (design?.Meta != null)
                result += $" (Source: {design.Meta.Input_Name(design.Config.None_Feature_Source)})";

            return result;
        }

    }
}
