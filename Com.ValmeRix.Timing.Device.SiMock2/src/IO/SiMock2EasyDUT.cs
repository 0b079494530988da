/*
 * Writes SiMock2 register fields by name through the base Set. Each name is built from fixed
 * string pieces joined with a driver, input or divider index. Fractional dividers are split into
 * three fields by SiMock2DUTDividerFraction, while integer dividers write only the numerator and
 * refuse zero. A second set of setters (Set_M, Set_N, Set_O, Set_Clock_Output_R and the Write_
 * groups) passes each call on to the first set, so plan and config code can use its own names.
 */
using System;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Device = Com.ValmeRix.Timing.Device;

namespace Com.ValmeRix.Timing.Device.SiMock2.IO
{
    public class SiMock2EasyDUT :
        CommonOfflineDUT1<
            SiMock2RegmapRevision, SiMock2Field, SiMock2DieRevision, SiMock2RegmapSetting, SiMock2RegmapRegister>
    {
        ////////////////////////////////////////////////////////////////////////////////
        // Construction
        ////////////////////////////////////////////////////////////////////////////////
        public SiMock2EasyDUT(PartID part_id)
            : base(part_id, Device.SiMock2.Misc.SiMock2Globals.Reg_Map)
        {
        }

        public SiMock2EasyDUT(PartID part_id, SiMock2DieRevision rev)
            : base(part_id, rev, Device.SiMock2.Misc.SiMock2Globals.Reg_Map)
        {
        }

        public SiMock2EasyDUT(PartID part_id, SiMock2DUT dut)
            : base(part_id, dut, Device.SiMock2.Misc.SiMock2Globals.Reg_Map)
        {
        }

        ////////////////////////////////////////////////////////////////////////////////
        // Property overrides
        ////////////////////////////////////////////////////////////////////////////////
        protected override SiMock2DieRevision Default_Die_Revision
        {
            get { return SiMock2DieRevision.A0; }
        }

        ////////////////////////////////////////////////////////////////////////////////
        // Hardware control
        ////////////////////////////////////////////////////////////////////////////////
        internal enum InputState { Enabled, Disabled }
        internal void Set_Input_State(int input_index, InputState state)
        {
            // The index is checked first, so anything outside 0..3 throws before any bit is
            // written.
            Validate_Input_Index(input_index);
            // Each input owns the REFCLK_EN bit at its own index: Enabled sets that bit, Disabled
            // clears it.
            Set_Bit(SiMock2Field.REFCLK_EN, input_index, state == InputState.Enabled);
        }

        internal enum OutputMode { Lvds, Lvcmos, Disabled }
        internal void Set_Clock_Config(int output_index, Device.Data.ClockConfigMode mode)
        {
            // The output index is turned into a driver number, and that number is placed between
            // fixed pieces to name the driver's config and enable fields.
            Int32 driver = Driver_Index(output_index);
            String config_name = $"{A.NLK.ZZ(4829)}{driver}{A.NLK.ZZ(4836)}";
            String enable_name = $"{A.NLK.ZZ(4829)}{driver}{A.NLK.ZZ(4845)}";
            // LVDS writes config 1 and enable 0, LVCMOS writes config 0 and enable 1, and Disabled
            // clears both. Any other mode throws before either write, so the pair is never left
            // half set.
            switch (mode)
            {
                case Device.Data.ClockConfigMode.Enable_CMU_LVDS:
                    Set(config_name, 1);
                    Set(enable_name, 0);
                    break;
                case Device.Data.ClockConfigMode.Enable_CMU_LVCMOS:
                    Set(config_name, 0);
                    Set(enable_name, 1);
                    break;
                case Device.Data.ClockConfigMode.Disabled:
                    Set(config_name, 0);
                    Set(enable_name, 0);
                    break;
                default:
                    throw new ArgumentException(A.NLK.ZZ(4858));
            }
        }
        /// <summary>
        /// Looks up the output's index by name, then configures it exactly as the index overload
        /// does.
        /// </summary>
        internal void Set_Clock_Config(String output_name, Device.Data.ClockConfigMode mode)
        { Set_Clock_Config(Output_Index(output_name), mode); }

        internal void Set_Driver_Divider(Int32 output_index, DividerName divider)
        {
            Int32 driver = Driver_Index(output_index);
            int index;
            // N dividers select from 6 upward and M dividers from 1 upward: N2 writes 8 and M2
            // writes 3. Any other prefix throws with the divider's name before anything is
            // written.
            if (divider.Prefix == A.NLK.ZZ(4913)) // "N"
            {
                index = 6 + divider.Index;
            }
            else if (divider.Prefix == A.NLK.ZZ(4916)) // "M"
            {
                index = 1 + divider.Index;
            }
            else 
            {
                throw new ArgumentException($"{A.NLK.ZZ(4919)}{divider.Name}");
            }
            Set($"{A.NLK.ZZ(4829)}{driver}{A.NLK.ZZ(4958)}", (ulong)(byte)index);
        }

        internal void Set_Indexed_Int_Divider(Int32 index, RationalFraction frac)
        {
            // The field name is a fixed prefix followed by the index, and the value is written as
            // a whole number.
            Set_Int_Divider($"{A.NLK.ZZ(4967)}{index}", frac);
        }
        internal void Set_Feedback_Divider(RationalFraction frac)
        {
            // The feedback divider has a single fixed name and takes the three-field fractional
            // form.
            Set_Frac_Divider(A.NLK.ZZ(4970), frac);
        }

        internal void Set_Output_Divider(Int32 output_index, RationalFraction frac)
        {
            Int32 driver = Driver_Index(output_index);
            // The field is named by driver number, not by output index, and holds a whole-number
            // value.
            Set_Int_Divider($"{A.NLK.ZZ(4973)}{driver}", frac);
        }
        internal void Set_N_Divider(Int32 index, RationalFraction frac)
        {
            // The name is the same prefix as the N check in Set_Driver_Divider plus the index, and
            // each such divider gets the three fractional fields.
            Set_Frac_Divider(A.NLK.ZZ(4913) + index, frac); // "N"
        }

        internal void Set_M_Divider(Int32 index, RationalFraction frac)
        {
            // Zero is refused. Only the numerator is written and the denominator is not, so 7/2
            // writes 7.
            if (frac.IsZero)
            {
                throw new ArgumentException(A.NLK.ZZ(4976));
            }
            Set(A.NLK.ZZ(4916) + index, (ulong)frac.N); // "M"
        }
        internal void Write_Design_ID(IUserScratchBasedDesignID design_id)
        {
            // The design ID is written to one fixed field group through the base Set_Design_ID.
            Set_Design_ID(A.NLK.ZZ(5031), design_id);
        }

        // The names under which the SiMock2 plan and configs write this DUT: each hands on to the
        // setter above that writes the same fields.
        internal void Set_Clock_Input_Divider(Int32 input_index, RationalFraction frac)
        {
            Set_Indexed_Int_Divider(input_index, frac);
        }

        internal void Set_M(RationalFraction frac)
        {
            Set_Feedback_Divider(frac);
        }

        internal void Set_Clock_Output_Division(Int32 output_index, DividerName divider)
        {
            Set_Driver_Divider(output_index, divider);
        }

        internal void Set_N(Int32 index, RationalFraction frac)
        {
            Set_N_Divider(index, frac);
        }

        /// <summary>
        /// O dividers are written through the M-prefixed setter.
        /// </summary>
        internal void Set_O(Int32 index, RationalFraction frac)
        {
            Set_M_Divider(index, frac);
        }

        internal void Set_Clock_Output_R(Int32 output_index, uint r)
        {
            // r becomes the whole number r/1, so Set_Int_Divider refuses 0 and otherwise writes r.
            Set_Output_Divider(output_index, new RationalFraction((long)r));
        }

        internal void Write_ClockOutputConfigGroup(Int32 output_index, ClockConfigMode mode)
        {
            Set_Clock_Config(output_index, mode);
        }

        internal void Write_MiscConfigGroup(SiMock2MiscConfig misc)
        {
            // Of the misc config, only its design ID is written here.
            Write_Design_ID(misc);
        }

        /// <summary>A note in the log between groups of writes.</summary>
        internal void Sleep(String message)
        {
            // Nothing waits here; the message only goes on to Print.
            Print(message);
        }

        internal void Print(String format, params Object[] args)
        {
            A.EPK.BZ(format, args);
        }

        protected void Set_Frac_Divider(String divider_name, RationalFraction frac)
        {
            // A null fraction is refused before any field is written, so none of the three fields
            // is touched.
            if (RationalFraction.KA(frac, null))
            {
                throw new ArgumentNullException(A.NLK.ZZ(5056));
            }
            // The fraction is split into Int, Res and Den parts. Each part goes to the divider
            // name with its own suffix, cast to UInt16.
            SiMock2DUTDividerFraction x = new SiMock2DUTDividerFraction(frac);
            Set(divider_name + A.NLK.ZZ(5065), (UInt16)x.Int);
            Set(divider_name + A.NLK.ZZ(5076), (UInt16)x.Res);
            Set(divider_name + A.NLK.ZZ(5085), (UInt16)x.Den);
        }

        protected void Set_Int_Divider(String divider_name, RationalFraction frac)
        {
            if(RationalFraction.KA(frac, null))
            {
                throw new ArgumentNullException(A.NLK.ZZ(5056));
            }
            // Zero is refused because the field holds only the numerator; the denominator is never
            // written, so 5/1 writes 5.
            if(frac.IsZero)
            {
                throw new ArgumentException(A.NLK.ZZ(5094));
            }
            Set(divider_name, (UInt16)frac.N);
        }

        protected void Validate_Input_Index(Int32 input_clock_index)
        {
            // The valid inputs are 0 to 3 inclusive, so -1 or 4 throws.
            if ((input_clock_index < 0) || (input_clock_index > 3))
            {
                throw new ArgumentOutOfRangeException(A.NLK.ZZ(5133));
            }
        }

        ////////////////////////////////////////////////////////////////////////////////
        // Method overrides
        ////////////////////////////////////////////////////////////////////////////////
        protected override SiMock2DieRevision Read_Die_Revision(IDUT dut)
        {
            // The revision field is read from the dut passed in, not from this object. The raw
            // number goes to XK for the SiMock2DieRevision result, and any exception there is
            // replaced by one that carries rev_number.
            UInt64 rev_number = dut.Read_Setting(A.NLK.ZZ(61));
            try
            {
                return A.IBL.XK<SiMock2DieRevision>(rev_number);
            }
            catch
            {
                throw new A.AGL(A.NLK.ZZ(5192), new Object[] { rev_number });
            }

        }
    }
}
