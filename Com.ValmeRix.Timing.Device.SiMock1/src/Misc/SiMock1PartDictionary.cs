/*
 * Builds the catalog of mock timing parts that the rest of the program looks up by PartID. The
 * constructor registers one fully described Si5386 entry, then obtains a second part from that
 * entry through FZ(), overwrites the fields that differ and registers it as SI5387K. The second
 * entry depends on the first already being in the dictionary, so the two blocks must stay in this
 * order.
 */
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock1.Misc
{
    /// <summary>
    /// Supported Si53xx family DUTs, ordered by ID ascending. 
    /// </summary>
    public class SiMock1PartDictionary : PartDictionary<SiMock1Part>
    {
        /// <summary>
        /// Internal, so only code in this assembly can build the catalog; each Add call registers
        /// one part.
        /// </summary>
        internal SiMock1PartDictionary()
        {
            // Holds the part just registered and is reused as the working object for the derived
            // entry.
            SiMock1Part p;

            //
            // Si5386.
            //

            p = Add(new SiMock1Part()
            {
                ID = PartID.Si5386,
                Name = "Si5386",
                Short_Description = "UHD/8K multi-NCO synthesizer",
                Grading_Scheme = DeviceGradeScheme.Automotive_Commercial,
                Num_PLLs = 1,
                Num_User_PLLs = 1,
                Freq_In_Ranges = new A.FrequencyRangeList(new List<RangeDouble> { new HertzRangeDouble(10e6, 750e6) }),
                Freq_Out_Ranges = new A.FrequencyRangeList(new List<RangeDouble> { new HertzRangeDouble(100, 710e6) }),
                RMS_Integer_Phase_Jitter = 0.25e-9, // From PDF with minimal loop BW.
                RMS_Fractional_Phase_Jitter = 0.4e-9, // From PDF with minimal loop BW.
                PLL_Bandwidth_Range = new HertzRangeDouble(0.1, 4e3),
                Package_Label = "32-Lead QFN (5x5 mm)",
                Applications = new A.MultiLineText("Consumer video, networking, optical transport", "carrier and data center switch and router, industrial and healthcare equipment"),
                Inputs = new ClockInputList("IN0", "IN1", "IN2", "XA/XB"),
                Outputs = new ClockOutputList("OUT0", 0, "OUT1", 3, "OUT2", 1, "OUT3", 2),
                Has_Input_Select_Pins = false,
                Automatic_Input_Switching = true,
                Show_In_Wizard = SiMockSetup.Show_In_Wizard,
                Supported_By_Wizard = SiMockSetup.Show_In_Wizard,
                Restrict = SiMockSetup.Restrict == ST_Board_Restrictions.None ? UserAccounts.UserGroupFlags.NONE : UserAccounts.UserGroupFlags.Valmerix,
                Supports_OPN = SupportsOPN.No, // The PDF's 'Ordering Guide' refers back to the 'Product Selection Guide' and suggest there is no OPN assigned to this part.
                Supports_Phase_Noise_Measurement_Service = false,
                Supports_In_System_Programming = true,
                Application_Ids = new TimingApplicationIDList(TimingApplicationID.Networking, TimingApplicationID.WirelessInfrastructure),
                Function_Ids = new TimingFunctionIDList(TimingFunctionID.Frequency_Translation_Without_Phase_Alignment, TimingFunctionID.Frequency_Translation_With_Phase_Alignment),
                Documents = new InternetDocumentList(),
            });

            //
            // SI5387K.
            //

            p = this[PartID.Si5386].FZ();
            // Every field not reassigned below, such as the frequency ranges, jitter, PLL counts,
            // inputs, and the wizard and restriction flags, keeps the Si5386 value. The ID must
            // change before Add, so the entry is registered under SI5387K.
            p.ID = PartID.SI5387K;
            p.Name = "Si5387";
            p.Short_Description = "Precision 8-GHz Flexible Jitter Attenuating Clock Multiplier";
            // Only two outputs, with the numbers paired the other way round from the first two
            // Si5386 outputs.
            p.Outputs = new ClockOutputList("OUT0", 1, "OUT1", 0);
            p.Package_Label = "TSSOP-32 (plastic; dimensions 6.1x11.0 µm)";
            // Gives this part its own empty document list instead of the one on the entry it came
            // from.
            p.Documents = new InternetDocumentList();
            SiMock1Part p2 = Add(p);
        }
    }
}
