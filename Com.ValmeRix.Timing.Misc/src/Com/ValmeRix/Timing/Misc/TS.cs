namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>Text templates of the exported files; the {NAME} placeholders are filled in by the exporter.</summary>
    public static class TS
    {
        /// <summary>
        /// The C header of a design's register writes: the design report as comments, then one
        /// function body with the register writes for the clock object.
        /// </summary>
        public const string Customer_Register_C_Header_Template =
@"/*
 * Register settings of {REVISION-STRING}
 * Plan ID:    {PLAN-ID}
 * Created by: {CONFIG-VERSION}
 * Timestamp:  {DATETIME}
 *
 * Program on complete registers: {IS_PROG_ON_COMPLETE_REGS}
 * Registers: {NUM-REGISTERS}
{NUM-FUNCTIONS}
 */

{CBPRO_DESIGN_REPORT}

#ifndef {CLOCK-OBJECT-TYPENAME}_HEADER
#define {CLOCK-OBJECT-TYPENAME}_HEADER

typedef struct {STRUCTNAME} {CLOCK-OBJECT-TYPENAME};

static void {STRUCTNAME}_write_registers(unsigned char regs[])
{
{FUNCTIONS}
}

#endif
";
    }
}
