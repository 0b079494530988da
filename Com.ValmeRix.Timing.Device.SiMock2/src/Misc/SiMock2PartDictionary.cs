/*
 * Builds the SiMock2 part catalogue. A fully described Si5332A entry is added first, then cloned
 * into an Si5332B entry that overrides only its identity, outputs, package, documents and wizard
 * visibility.
 */
using A;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock2.Misc
{
    public class SiMock2PartDictionary : PartDictionary<SiMock2Part>
	{
        internal SiMock2PartDictionary()
		{
			SiMock2Part p;
			SiMock2Part q;

			p = new SiMock2Part();
			p.ID = PartID.Si5332A_SiMock;
			p.Name = "Si5332A";
			p.Short_Description = "Networking";
			p.Grading_Scheme = DeviceGradeScheme.END_CHARACTER;
            p.Num_PLLs = 1;
            p.Num_User_PLLs = 1;
			p.Freq_In_Ranges = FrequencyRangeList.OZ( new double[] { 1.000E+7, 250.000E+6 } );
			p.Freq_Out_Ranges = FrequencyRangeList.OZ( new double[] { 1.000E+6, 328.125E+6 } );
			p.RMS_Integer_Phase_Jitter = 250.000E-12;
			p.RMS_Fractional_Phase_Jitter = 400.000E-12;

			p.PLL_Bandwidth_Range = new HertzRangeDouble( 0.1, 4000 );
			
			p.Package_Label = "9x11 mm";
            p.Applications = new MultiLineText("Wired Networking", "Low BER");

            p.Inputs = new ClockInputList
                ("IN0", 
				 "IN1", 
                 "IN2",
				 "IN3"
				);

            // Twelve outputs, each name paired with its index 0 through 11.
            p.Outputs = new ClockOutputList
            (
                "OUT0", 0,
                "OUT1", 1,
                "OUT2", 2,
                "OUT3", 3,
                "OUT4", 4,
                "OUT5", 5,
                "OUT6", 6,
                "OUT7", 7,
                "OUT8", 8,
                "OUT9", 9,
               "OUT10", 10,
               "OUT11", 11
			) ;
            p.Has_Input_Select_Pins = false;    // No pins for this in SiMock2
            p.Automatic_Input_Switching = true;
            p.Show_In_Wizard = SiMockSetup.Show_In_Wizard;
            p.Supported_By_Wizard = SiMockSetup.Show_In_Wizard;
            // The part is unrestricted when SiMockSetup.Restrict is None; any other value limits
            // it to the Valmerix user group.
            p.Restrict = SiMockSetup.Restrict == ST_Board_Restrictions.None ? UserAccounts.UserGroupFlags.NONE : UserAccounts.UserGroupFlags.Valmerix;
            p.Supports_OPN = SupportsOPN.NO;

			p.Supports_Phase_Noise_Measurement_Service = false; // SiMock2 has no phase noise measurement
			p.Supports_In_System_Programming = true;
           
			p.Application_Ids = new TimingApplicationIDList(
                            TimingApplicationID.WiredNetworking
                            ,TimingApplicationID.LowPhaseJitter
			);

			p.Function_Ids = new TimingFunctionIDList(
                         TimingFunctionID.ClockGenerator
					   , TimingFunctionID.Clock_Conditioning
			);

			p.Documents = new InternetDocumentList();

			// This must come before the clone, because q is fetched back through
			// this[PartID.Si5332A_SiMock].
			Add( p );

			// Clone for -B variant
			q = this[ PartID.Si5332A_SiMock ].FZ();

            // Every field not reassigned below, such as the frequency ranges, jitter values,
            // inputs and Restrict, comes from the Si5332A entry through the clone that FZ returns.
            q.ID = PartID.Si5332B_SiMock;
            q.Name = "Si5332B";
            q.Short_Description = "Networking";
            // Six of the twelve outputs remain and keep their original indices, so OUT2 is still
            // index 2 and OUT10 is index 10.
            q.Outputs = new ClockOutputList
			(
				"OUT0", 0,
                "OUT2", 2,
                "OUT3", 3,
                "OUT6", 6,    
                "OUT9", 9,
                "OUT10", 10
			);
			q.Package_Label = "7x5 mm";

			// The variant gets a new empty list of its own.
			q.Documents = new InternetDocumentList();

            // Unlike Si5332A, this variant is hidden from the wizard and not supported by it,
            // whatever SiMockSetup says.
            q.Show_In_Wizard = false;
            q.Supported_By_Wizard = false;
			Add( q );
		}
	}
}
