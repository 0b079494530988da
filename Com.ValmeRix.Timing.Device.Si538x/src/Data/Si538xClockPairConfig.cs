/*
 * Extends the generic clock pair settings with Si538x-specific rules. It finds the N divider that
 * feeds this clock in the design's frequency plan, then uses that divider's index to pick an
 * enhanced phase delay entry. From the stored static delay and the programmed delay it derives IO
 * delay figures counted in VCO periods. JESD support and validity depend on how the clock uses its
 * N divider and on design metadata. The design check adds an error for a JESD clock without an N
 * divider, and the results are exposed as formatted display strings.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data {
    public class Si538xClockPairConfig : ClockPairConfig<Si538xDesign, Si538xClockOutputConfig> {

        /// <summary>
        /// Fields suffixed Tvco are counts of VCO periods held as exact fractions, and each starts
        /// at zero.
        /// </summary>
        public RationalFraction Static_IO_Delay_For_Plan_Tvco = (RationalFraction)0;
        public RationalFraction Sysref_Offset_From_DCLK_Tvco = (RationalFraction)0;
        public RationalFraction OO_Delay_Tvco = (RationalFraction)0;

        public Si538xClockPairConfig()
        { } // Ctor
        public Si538xClockPairConfig(Si538xDesign design, Si538xClockOutputConfig clock) : base(design, clock)
        { } // Ctor

        /// <summary>
        /// Null when the design has no plan or the plan has no N list; otherwise whatever Find
        /// returns for this clock.
        /// </summary>
        public NDivider N => Design.Plan?.N?.Find(Clock); // Prop
        public override string Divider_Name => N?.Name; // Prop

        public override bool Supports_JESD => base.Supports_JESD
                                           && Clock.N_Divider_Use == NDivider.UseID.Output
                                           && Design.Meta.Supports_Enhanced_JESD204; // Prop

        /// <summary>
        /// A fixed value, independent of the design's plan.
        /// </summary>
        public override RationalFraction Fvco => new RationalFraction(14745600000.0); // Prop

        /// <summary>
        /// A non-JESD pair is always valid; a JESD pair needs the clock's N_Divider to be set.
        /// </summary>
        public bool Is_N_Divider_Valid => Is_JESD ? Clock.N_Divider != null : true; // Prop

        /// <summary>
        /// Adds the static delay stored for the plan to the delay programmed in the matched phase
        /// delay entry.
        /// </summary>
        public RationalFraction Actual_IO_Delay_Tvco => Static_IO_Delay_For_Plan_Tvco + Phase_Delay.Static.IO_Delay_Programmed_Tvco; // Prop

        public string Sysref_Offset_From_DCLK_Formatted {
            get {
                // Returns an empty string unless this is a JESD pair in SYSREF mode.
                if (!Is_JESD || Mode != ClockPairMode.SYSREF) return "";
                var offset = Sysref_Offset_From_DCLK_Tvco;
                if (offset == null) return "";
                if (offset == (RationalFraction)0) return " [=DCLK]";

                // The sign of the offset picks the word, and the time keeps that sign. For
                // example, -2 periods gives " Earlier: " followed by the formatted value of -2
                // divided by the plan's Fvco.
                var direction = offset < 0 ? " Earlier" : " Later";
                var time = offset / Design.Plan.Fvco;
                return direction + ": " + Design.Config.Enhanced_Phase_Delay.Format_Time(time);
            } // Get
        } // Prop

        /// <summary>
        /// The actual IO delay measured against the target static delay set in the design's
        /// enhanced phase delay config.
        /// </summary>
        public RationalFraction OO_Delay_Reported_Tvco => Actual_IO_Delay_Tvco - Design.Config.Enhanced_Phase_Delay.Target_Static_IO_Delay; // Prop

        /// <summary>
        /// Returns the first delay entry whose Index equals the divider's index, or null if there
        /// is none.
        /// </summary>
        public Si538xEnhancedPhaseDelayForDivider Phase_Delay => Design.Config.Enhanced_Phase_Delay.Delays.FirstOrDefault(delay => delay.Index == N?.Index); // Prop
        public bool Has_Static_Delay_Error_Due_To_Format
            => (Static_IO_Delay_For_Plan_Tvco < Phase_Delay?.Static.IO_Delay_For_Plan_Tvco) && (Phase_Delay?.Static.Has_Format_Delay_Differences ?? false); // Prop

        public override ClockPairConfigMode Config_Mode => ClockPairConfigMode.Default; // Prop

        public override DesignCheckResult Check_Other(bool ignore_incomplete_data_entry) {
            var result = base.Check_Other(ignore_incomplete_data_entry);
            // This error is suppressed when incomplete data entry is being ignored.
            if (!Is_N_Divider_Valid && !ignore_incomplete_data_entry) result.Add_Error(PlanCalc.Setting, Clock.Name + " must use a JESD N Divider.");
            return result;
        } // Func

        /// <summary>
        /// Builds a marker from "f" (format error) and "r" (out of delay range). Both give " *{ f,
        /// r }- ", and neither gives an empty string.
        /// </summary>
        public string Static_Delay_Error_Flags() {
            var flags = new System.Collections.Generic.List<string>();

            if (Has_Static_Delay_Error_Due_To_Format) flags.Add("f");
            // Phase_Delay is null-checked here, as in
            // Has_Static_Delay_Error_Due_To_Format.
            if (Phase_Delay?.Static.Has_Static_Delay_Error_Due_To_Out_of_Delay_Range ?? false) flags.Add("r");

            if (!flags.Any()) return "";
            return " *{ " + string.Join(", ", flags) + " }- ";
        } // Func

    } // Class
} // Namespace
