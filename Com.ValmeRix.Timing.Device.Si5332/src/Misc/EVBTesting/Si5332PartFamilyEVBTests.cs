/*
 * Runs interactive bench tests on Si5332-family evaluation boards; each public test takes an
 * EVBTesterData, casts its API to Si5332API, drives the board, and returns true only when every
 * check passes. Progress and results go out through the static LogMessage event, and operator
 * steps go through PromptMessage, whose handler decides whether the test continues. The regulator
 * test sweeps each regulator compatible with the board through its voltage levels and checks the
 * readings against the Reg_Limits table. The clock and digital-input tests branch on the board's
 * part ID and throw NotSupportedException for any other part.
 */
using Free.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;

using static Com.ValmeRix.Timing.Device.Misc.EVBTesting.EVBTestUtils;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc.EVBTesting;
using Com.ValmeRix.Timing.Logging;
using Com.ValmeRix.Timing.Device.Common1.IO;

using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using static Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB;
using Com.ValmeRix.Timing.Device.Si5332.Misc.EVBTesting;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc.EVBTesting
{
    public static class Si5332PartFamilyEVBTests
    {

        #region ========== EVENTS ==========

        /// <summary>
        /// Raised with a null sender for every log line; with no subscriber, messages are dropped.
        /// </summary>
        public static event EventHandler<LogMessageEventArgs> LogMessage;
        /// <summary>
        /// A handler is expected to show the prompt and set Continue_Test on the event args to
        /// report the operator's answer.
        /// </summary>
        public static event EventHandler<PromptMessageEventArgs> PromptMessage;
        /// <summary>
        /// Does nothing when no handler is attached, so tests can run without a log sink.
        /// </summary>
        private static void _Log_Message(LogLevel level, string format, params object[] arg0)
        {
            if (LogMessage == null) { return; }
            LogMessage(null, new LogMessageEventArgs(level, format, arg0));
        }
        /// <summary>
        /// Returns whatever Continue_Test holds after the handlers run; with no handler attached,
        /// it is the value the args were constructed with.
        /// </summary>
        private static bool _Prompt_Message(PromptMessageEventArgs.Buttons buttons, string format, params object[] arg0)
        {
            PromptMessageEventArgs evargs = new PromptMessageEventArgs(buttons, format, arg0);
            PromptMessage?.Invoke(null, evargs);
            return (evargs.Continue_Test);
        }
        #endregion

        #region ========== DATA ==========
        /// <summary>
        /// Holds one set of voltage and current limits for each supply and level combination
        /// checked by Voltage_Regulator_Test.
        /// </summary>
        public class Si5332BoardRegulatorLimits
        {
            public RegulatorTestLimits VDDXTAL2p5_Limits;
            public RegulatorTestLimits VDDXTAL3p3_Limits;
            public RegulatorTestLimits VDDA2p5_Limits;
            public RegulatorTestLimits VDDA3p3_Limits;
            public RegulatorTestLimits VDDDIG2p5_Limits;
            public RegulatorTestLimits VDDDIG3p3_Limits;
            public RegulatorTestLimits VDDOutput1p8_Limits;
            public RegulatorTestLimits VDDOutput2p5_Limits;
            public RegulatorTestLimits VDDOutput3p3_Limits;
            public RegulatorTestLimits VDDCore1p8_Limits;
            public RegulatorTestLimits VDDCore2p5_Limits;
            public RegulatorTestLimits VDDCore3p3_Limits;
        }
        /// <summary>
        /// Shared default limits; the voltage windows bracket the nominal level, for example 3.135
        /// to 3.465 around 3.3.
        /// </summary>
        public static Si5332BoardRegulatorLimits Reg_Limits = new Si5332BoardRegulatorLimits()
        {
            VDDXTAL2p5_Limits = new RegulatorTestLimits(1-1, 30.0E-3, 2.375, 2.65),
            VDDXTAL3p3_Limits = new RegulatorTestLimits(1-1, 30.0E-3, 3.135, 3.465),
            VDDA2p5_Limits    = new RegulatorTestLimits(1-1, 50.0E-3, 2.375, 2.65),
            VDDA3p3_Limits    = new RegulatorTestLimits(1-1, 50.0E-3, 3.135, 3.465),
            VDDDIG2p5_Limits  = new RegulatorTestLimits(1-1, 30.0E-3, 2.375, 2.65),
            VDDDIG3p3_Limits  = new RegulatorTestLimits(1-1, 30.0E-3, 3.135, 3.465),
            VDDOutput1p8_Limits=new RegulatorTestLimits(1-1, 25.0E-3, 1.710, 1.890),
            VDDOutput2p5_Limits=new RegulatorTestLimits(1-1, 25.0E-3, 2.375, 2.650),
            VDDOutput3p3_Limits=new RegulatorTestLimits(1-1, 25.0E-3, 3.135, 3.465)
        };
        #endregion

        #region ========== METHODS - VOLTAGE REGULATORS ==========
        private static void _Set_Regulator_Enable(Si5332API api, RegulatorID reg, bool enable)
        {
            api.CEVB.Set_Voltage_Regulator_Enable(reg, enable, false);
            double voltage = api.CEVB.Measure_Regulator(reg).Voltage_Reg;
        }
        /// <summary>
        /// Returns limits in the same order as the levels that Regulators[reg].Levels() yields,
        /// because the caller pairs them by index. Any ID other than VDD_DIG, VDD_XTAL or VDD_A
        /// gets the three output limits (1.8, 2.5, 3.3).
        /// </summary>
        private static IEnumerable<RegulatorTestLimits> _Regulator_Test_Limits(RegulatorID reg)
        {
            switch (reg)
            {
                case RegulatorID.VDD_DIG: return new[] { Reg_Limits.VDDDIG2p5_Limits, Reg_Limits.VDDDIG3p3_Limits };
                case RegulatorID.VDD_XTAL: return new[] { Reg_Limits.VDDXTAL2p5_Limits, Reg_Limits.VDDXTAL3p3_Limits };
                case RegulatorID.VDD_A: return new[] { Reg_Limits.VDDA2p5_Limits, Reg_Limits.VDDA3p3_Limits };
                default: return new[] { Reg_Limits.VDDOutput1p8_Limits, Reg_Limits.VDDOutput2p5_Limits, Reg_Limits.VDDOutput3p3_Limits };
            }
        }
        /// <summary>
        /// For each regulator listed for this board version, steps through every level, enables the
        /// regulator, measures voltage and current, and compares both with the matching limits. A
        /// failure clears success but does not stop the sweep, so every level is still measured and
        /// logged.
        /// </summary>
        public static bool Voltage_Regulator_Test(EVBTesterData data)
        {
            var api = (Si5332API)data.API;

            bool success = true;
            _Log_Message(LogLevel.Debug, "Voltage Regulator Test");

            // Drives every DUT signal to Logic0 before any supply is switched, so the measurements
            // start from a known pin state.
            api.CEVB.Tables.DUT_Signals.ForEach(i => api.CEVB.Set_DUT_Signal(i.Key, SignalState.Logic0));
            foreach (RegulatorInfo reg_info in api.CEVB.Tables.Regulators.Values.Where(info => info.Compatible_Boards.Contains(api.CEVB.Board_Version)))
            {
                Si5332CEVB.RegulatorID reg_id = reg_info.ID;

                IEnumerable<RegulatorTestLimits> test_limits = _Regulator_Test_Limits(reg_id);

                // Indexes test_limits in step with the levels. If a regulator reports more levels
                // than its limit array holds, ElementAt throws ArgumentOutOfRangeException.
                int cnt = 0;
                foreach (Si5332CEVB.RegulatorVoltageID volt_id in api.CEVB.Tables.Regulators[reg_id].Levels())
                {
                    // Example: for VDD_DIG, the second level (cnt 1) is checked against
                    // VDDDIG3p3_Limits.
                    RegulatorTestLimits reg_limits = test_limits.ElementAt(cnt);
                    
                    api.CEVB.Set_Voltage_Regulator_Level(reg_id, volt_id, true, false);
                    // The 100 ms pauses after setting the level and after enabling give the output
                    // time to settle before it is measured.
                    Thread.Sleep(100);

                    api.CEVB.Set_Voltage_Regulator_Enable(reg_id, true, false);
                    Thread.Sleep(100);

                    // Voltage and current come from two separate Measure_Regulator calls, so they
                    // are two readings taken one after the other.
                    double volt = api.CEVB.Measure_Regulator(reg_id).Voltage_Reg;
                    double reg_current = api.CEVB.Measure_Regulator(reg_id).Current;

                    string status = string.Format("{0} = {1} mV ({2} - {3} mV) [VOLTAGE]",
                        reg_id, volt, reg_limits.Min_Voltage, reg_limits.Max_Voltage);

                    if ((volt < reg_limits.Min_Voltage) || (volt > reg_limits.Max_Voltage)) {
                        success = false;
                        _Log_Message(LogLevel.Error, status);
                    }
                    else { _Log_Message(LogLevel.Debug, status); }

                    Logger.Write(status);

                    status += Environment.NewLine;
                    // Replaces status with the current line, which is then checked, logged and
                    // written in the same way as the voltage line.
                    status = string.Format("{0} = {1} mA ({2} - {3} mA) [CURRENT]",
                        reg_id, reg_current, reg_limits.Min_Current, reg_limits.Max_Current);

                    if ((reg_current < reg_limits.Min_Current) || (reg_current > reg_limits.Max_Current)) {
                        success = false;
                        _Log_Message(LogLevel.Error, status);
                    }
                    else { _Log_Message(LogLevel.Debug, status); }

                    Logger.Write(status);

                    cnt++;
                }
                // After the sweep, each regulator is left set to the 3.3 V level.
                api.CEVB.Set_Voltage_Regulator_Level(reg_id, RegulatorVoltageID.V3P30, true, false);
            }
            return (success);
        }
        #endregion

        #region ========== METHODS - TEST ==========
       
        /// <summary>
        /// Sets up the generator board and clears all DUT signals, then asks the operator to probe
        /// each group of output connectors for the detected part and confirm with Yes or No. The
        /// result is true only if every prompt is answered Yes.
        /// </summary>
        public static bool Output_Clocks_Test(EVBTesterData data)
        {
            var api = (Si5332API)data.API;
            var gen_api = (IClockGenAPI)data.Gen_API;
            bool success = true;
            _Log_Message(LogLevel.Debug, "Output Clocks Test");
            // Generator-side setup: TP_GND is driven false and generator outputs 2 and 3 are
            // enabled before any prompt is shown.
            gen_api.Set_DUT_Signal("TP_GND", false);
            gen_api.Set_Output(2, true);
            gen_api.Set_Output(3, true);

            // Turn off all switch signals.
            api.CEVB.Tables.DUT_Signals.ForEach(i => api.CEVB.Set_DUT_Signal(i.Value, false));

            string message;
            // Connector and clock names differ for each part, so each board gets its own sequence
            // of probing prompts.
            if (api.Board_ID == PartID.Si5338) 
            {
                message = "After connecting, press YES." + Environment.NewLine + "Connect an oscilloscope to J9 (GND), J3 (CLK0A), J4 (CLK1A)...";
                // The &= on bool does not short-circuit, so every later prompt is still shown
                // after a No; only the overall result changes.
                success &= _Prompt_Message(PromptMessageEventArgs.Buttons.YesNo, message);
                message = "After connecting, press YES." + Environment.NewLine + "Connect an oscilloscope to J9 (GND), J5 (CLK2), J6 (CLK3), J7 (CLK4)...";
                success &= _Prompt_Message(PromptMessageEventArgs.Buttons.YesNo, message);

            }
            else if (api.Board_ID == PartID.Si5339)
            {
                message = "After connecting, press YES." + Environment.NewLine + "Connect an oscilloscope to J7 (GND), J8 (CLK0AP), J4 (CLK1A)...";
                success &= _Prompt_Message(PromptMessageEventArgs.Buttons.YesNo, message);
                message = "After connecting, press YES." + Environment.NewLine + "Connect an oscilloscope to J7 (GND), J6 (CLK2), J3 (CLK3), J5 (CLK4)...";
                success &= _Prompt_Message(PromptMessageEventArgs.Buttons.YesNo, message);

            }
            else if (api.Board_ID == PartID.Si5340)
            {
                message = "After connecting, press YES." + Environment.NewLine + "Connect an oscilloscope to J8 (GND), J3 (CLK0AP), J6 (CLK1A)...";
                success &= _Prompt_Message(PromptMessageEventArgs.Buttons.YesNo, message);
                message = "After connecting, press YES." + Environment.NewLine + "Connect an oscilloscope to J8 (GND), J7 (CLK2), J5 (CLK4)...";
                success &= _Prompt_Message(PromptMessageEventArgs.Buttons.YesNo, message);
                string oe_text = "J13 (CLK3)";
                // On the automotive external-crystal package, CLK3 is probed at TP2 instead of
                // J13.
                if (api.CEVB.Board.Package_Type == Si5332PackageSelection.External_Crystal_Automotive) { oe_text = "TP2"; }
                message = "After connecting, press YES." + Environment.NewLine + "Connect an oscilloscope to J8 (GND), " + oe_text + "...";
                success &= _Prompt_Message(PromptMessageEventArgs.Buttons.YesNo, message);

            }
            else if (api.Board_ID == PartID.Si5342)
            {
                message = "After connecting, press YES." + Environment.NewLine + "Connect an oscilloscope to J9 (GND), J4 (CLK0A), J5 (CLK1A)...";
                success &= _Prompt_Message(PromptMessageEventArgs.Buttons.YesNo, message);
                message = "After connecting, press YES." + Environment.NewLine + "Connect an oscilloscope to J9 (GND), J7 (CLK2), J8 (CLK3), J11 (CLK4)...";
                success &= _Prompt_Message(PromptMessageEventArgs.Buttons.YesNo, message);
                message = "After connecting, press YES." + Environment.NewLine + "Connect an oscilloscope to J9 (GND), J12 (CLK5), TP (CLK6), TP (CLK7)...";
                success &= _Prompt_Message(PromptMessageEventArgs.Buttons.YesNo, message);
            }
            else { throw new NotSupportedException("This test is supported for Si5338, Si5339, Si5340, Si5342 only."); }
            return (success);
        }

        /// <summary>
        /// Asks the operator to connect a 10 kHz source, then drives all DUT signals low and then
        /// high, reading each one back to check that it follows. The test returns false as soon as
        /// the operator answers No or any signal reads back wrong; otherwise it returns true.
        /// </summary>
        public static bool Digital_Inputs_Test(EVBTesterData data)
        {
            var api = (Si5332API)data.API;
            bool success = true;
            _Log_Message(LogLevel.Debug, "Digital Inputs Test");
            // Activate all switch signals.
            api.CEVB.Tables.DUT_Signals.ForEach(i => api.CEVB.Set_DUT_Signal(i.Value, true));

            string message;
            // Si5338 uses CLKIN0; the other supported parts all use the same CLK0 text.
            if (api.Board_ID == PartID.Si5338) { message = "After connecting, press YES." + Environment.NewLine + "Connect CLKIN0 to 10 kHz on DG 8810 Signal Generator 1."; }
            else if (api.Board_ID == PartID.Si5340 || api.Board_ID == PartID.Si5342) { message = "After connecting, press YES." + Environment.NewLine + "Connect CLK0 to 10 kHz on DG 8810 Signal Generator 1."; }
            else if (api.Board_ID == PartID.Si5339) { message = "After connecting, press YES." + Environment.NewLine + "Connect CLK0 to 10 kHz on DG 8810 Signal Generator 1."; }
            else { throw new NotSupportedException(); }

            // A No here ends the test before any signal is toggled.
            if (!_Prompt_Message(PromptMessageEventArgs.Buttons.YesNo, message)) { return (false); }

            _Log_Message(LogLevel.Debug, "Setting all other digital inputs to low...");
            api.CEVB.Tables.DUT_Signals.ForEach(i => api.CEVB.Set_DUT_Signal(i.Value, false));

            string message2 = "Are all other inputs at an idle low state?";
            // The OK-only prompt pauses until the operator acknowledges; its result is not used in
            // the outcome.
            bool success_assert1 = _Prompt_Message(PromptMessageEventArgs.Buttons.OK, message2);

            foreach (var item in api.CEVB.Tables.DUT_Signals)
            {
                _Log_Message(LogLevel.Debug, string.Format("Testing Pin {0}", item.Key));
                // Stops at the first pin that does not read Logic0, so the pins after it are not
                // tested or logged.
                if (api.CEVB.Read_DUT_Signal(item.Value) != SignalState.Logic0) { return (false); }
            }

            // Repeats the check with every signal driven high, this time expecting Logic1 on every
            // pin.
            api.CEVB.Tables.DUT_Signals.ForEach(i => api.CEVB.Set_DUT_Signal(i.Value, true));
            message2 = "Are all other inputs at an idle high state?";
            bool success_assert2 = _Prompt_Message(PromptMessageEventArgs.Buttons.OK, message2);
            
            foreach (var item in api.CEVB.Tables.DUT_Signals)
            {
                _Log_Message(LogLevel.Debug, string.Format("Testing Pin {0}", item.Key));
                if (api.CEVB.Read_DUT_Signal(item.Value) != SignalState.Logic1) { return (false); }
            }
            // Reaching this line means every read-back matched, so success is still true.
            return (success);
        }
        #endregion
    }
}
