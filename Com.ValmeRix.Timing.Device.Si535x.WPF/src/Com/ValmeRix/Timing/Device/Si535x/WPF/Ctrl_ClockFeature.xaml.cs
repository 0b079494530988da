/*
 * A WPF combo editor for choosing the output feature of one named clock output in an Si535x
 * design. Bind looks up the clock, registers weak change handlers on the config and the clock,
 * then fills the list. A change to the clock mode, or to any of seven config properties, runs Fill
 * again. Fill disables the control with an empty list when the clock is off; otherwise it builds
 * the choices from the part grade, part and enabled features. Captions come from overrides, some
 * adding input names from the design meta.
 */
using System.Collections.Generic;
using A;
using System.ComponentModel;


using Com.ValmeRix.Timing.WPF.Controls;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
    // Si535x clock feature editor
    internal class Ctrl_ClockFeature : ComboEditControl<ClockOutputFeature>, Device.WPF.Misc.IBindClock<Si535xDesign>
    { 
        /// <summary>
        /// Set by Bind and read during filling and caption building; the fill paths assume it is
        /// not null.
        /// </summary>
        private Si535xDesign _design;
        /// <summary>
        /// Null when no output has the given name; Bind then stops before any handler or fill.
        /// </summary>
        private Si535xClockOutputConfig _clock;

        public Ctrl_ClockFeature()
        {
        }

        // Bind an clock
        public void Bind(Si535xDesign design, string clock_name)
        {
            // Device
            _design = design;
            // An explicit cast, so a matching output of another type throws InvalidCastException.
            _clock = (Si535xClockOutputConfig)design.Config.Outputs.Find_By_Name(clock_name);

            if (_clock == null)
                return;

            // Events
            _design.Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);
            // Both handlers are registered before Fill, so later mode or config changes rebuild
            // the list.
            _clock.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);

            // Fill
            Fill();
        }

        // Value
        protected override void Set_Bound_Member(object value)
        {
            // The cast throws if the combo hands back anything other than a ClockOutputFeature.
            var update = (ClockOutputFeature)value;

            var val = Bound_Member.OZ<ClockOutputFeature>();
            // Keeps only the Enabled bit of the stored value and drops every other bit before the
            // selected feature is merged in.
            val &= ClockOutputFeature.Enabled;
            val = VXK.ZZ<ClockOutputFeature>(val, update);

            Bound_Member.LZ(val);
        }

        // Equals
        protected override bool Value_Equals(ClockOutputFeature fixed_item, object property_value) =>
            VXK.WZ(property_value, fixed_item);


        // Event -> Mode kanged
        private void Clock_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only a Mode change refills; other clock properties are ignored.
            if (args.PropertyName == ClockConfig.Mode_Key)
                Fill();
        }

        // Event -> Config kanged
        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Any config property outside this fixed set of seven names leaves the list unchanged.
            if (args.PropertyName == PFF.ZZ(17842) || args.PropertyName == PFF.ZZ(17905) || args.PropertyName == PFF.ZZ(9818) || args.PropertyName == PFF.ZZ(9845) || args.PropertyName == PFF.ZZ(9872) || args.PropertyName == PFF.ZZ(9899) || args.PropertyName == PFF.ZZ(9926))
                Fill();
        }

        // Fill
        private void Fill()
        {
            // The current binding is dropped before the items are replaced.
            Unbind();

            // An off clock gets an empty, disabled list, and Fill_Features is not reached.
            if (_clock.Mode == ClockConfigMode.Off)
            {
                Init(new ClockOutputFeature[] { }, false, false);
                IsEnabled = false;
                return;
            }

            Fill_Features();
        }

        // Fill
        private void Fill_Features()
        {
            // Fixed part grade
            if (_design.Part_Grade_Fixed == PFF.ZZ(10823))
                Fill_Fixed_Grade();

            // Other
            else
                Fill_Other();
        }

        // Fixed part grade
        private void Fill_Fixed_Grade()
        {
            List<ClockOutputFeature> list = new List<ClockOutputFeature>();

            // The fixed-grade path always offers the same three choices and is always enabled.
            IsEnabled = true;

            list.Add(ClockOutputFeature.None);
            list.Add(ClockOutputFeature.Spread_Spectrum_Input);
            list.Add(ClockOutputFeature.Bypass);
            Bind(_clock, PFF.ZZ(15425), list);
        }

        // Other
        private void Fill_Other()
        {
            List<ClockOutputFeature> list = new List<ClockOutputFeature>()
            {
                ClockOutputFeature.None
            };

            // Spread spectrum is offered when either the config feature or the SS pin is enabled.
            if (_design.Config.Spread_Spectrum_Feature_Enabled || _design.Meta.Is_SS_Pin_Enabled)
                list.Add(ClockOutputFeature.SpreadSpectrum);

            // VCXO is offered only on Si5348 or Si5346 with the VCXO feature enabled.
            if (_design.Part_ID == Device.Misc.PartID.Si5348 || _design.Part_ID == Device.Misc.PartID.Si5346)
                if (_design.Config.Vcxo_Feature_Enabled)
                    list.Add(ClockOutputFeature.VCXO);

            // The count reaches three only when both extras were added; for example, [None,
            // SpreadSpectrum, VCXO] becomes [SpreadSpectrum, VCXO].
            if (list.Count == 3)
                list.Remove(ClockOutputFeature.None);

            // With neither extra the list is just [None], so the control is disabled.
            IsEnabled = list.Count > 1 && _clock.Mode != Device.Data.ClockConfigMode.Off;
            Bind(_clock, PFF.ZZ(15425), list);
        }

        // Text -> Mode none
        protected override string Caption_For_None(ComboEditCaptionMode mode)
        {
            // Before a successful Bind the base caption is used.
            if (_clock != null)
            {
                if (_clock.Mode == Device.Data.ClockConfigMode.Off)
                    return PFF.ZZ(13147);
                else
                    return PFF.ZZ(17946);
            }

            return base.Caption_For_None(mode);
        }

        // Text -> Fixed
        protected override string Caption_Fixed(ComboEditCaptionMode mode, ClockOutputFeature item)
        {
            // Spread spectrum
            if (item == ClockOutputFeature.SpreadSpectrum)
                return PFF.ZZ(17959);

            // VCXO
            if (item == ClockOutputFeature.VCXO)
                return PFF.ZZ(17966);

            // None
            if (item == ClockOutputFeature.None)
                return PFF.ZZ(17975);

            // Spread spectrum input
            if (item == ClockOutputFeature.Spread_Spectrum_Input)
                return Caption_Spread_Spectrum_Input();

            // Bypass
            if (item == ClockOutputFeature.Bypass)
                return Caption_Bypass();

            // Features not handled above fall back to the base caption.
            return base.Caption_Fixed(mode, item);
        }

        // Spread spectrum input
        private string Caption_Spread_Spectrum_Input()
        {
            string str = PFF.ZZ(17984);
            string source = string.Empty;

            // With no design or meta, the source part stays empty and only the fixed text is
            // joined.
            if (_design?.Meta != null)
            {
                source += _design.Meta.Input_Name(_design.Config.Spread_Spectrum_Source);

                if (_design.Meta.Is_SS_Pin_Enabled || _design.Config.Spread_Spectrum_Feature_Enabled)
                    source += PFF.ZZ(17993);
            }

            return str + PFF.ZZ(18002) + source + PFF.ZZ(18007);
        }

        // Bypass
        private string Caption_Bypass()
        {
            string str = PFF.ZZ(18010);
            Si535xDesign de = _design;
            Si535xDesignMeta designMeta;
            // An explicit cast, so a Meta of another non-null type throws.
            if (de != null) designMeta = (Si535xDesignMeta)de.Meta; else designMeta = null;

            // The input name is appended only when meta is present; otherwise the caption is the
            // fixed text alone.
            if (designMeta != null)
                str += PFF.ZZ(18002) + _design.Meta.Input_Name(_design.Config.None_Feature_Source) + PFF.ZZ(18007);

            return str;
        }

        // Property -> Tag
        object Device.WPF.Misc.IBindClock<Si535xDesign>.Tag
        {
            // The explicit interface property forwards to the control's own Tag.
            get => Tag;
            set => Tag = value;
        }
    }
}
