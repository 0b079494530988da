/*
 * Holds process-wide SiMock2 data: the part catalogue, a lazily built register map, the bundled
 * example projects, sample expressions per clock type and several tunable numbers. The static
 * constructor fills the bundled projects and the sample expressions. C# runs every static field
 * initializer first, in textual order, so Parts, the null bundled_projects and the empty
 * Sample_Expressions dictionary all exist before the constructor writes to them.
 */
using System.Collections.Generic;
using System.Linq;

using A;
using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.Device.SiMock2.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using Com.ValmeRix.Timing.Device.SiMock2.IO;

namespace Com.ValmeRix.Timing.Device.SiMock2.Misc
{
	public static class SiMock2Globals
	{
		/// <summary>
		/// Built once, when the class is first used; its constructor registers the Si5332A and
		/// Si5332B parts.
		/// </summary>
		public static readonly SiMock2PartDictionary Parts = new SiMock2PartDictionary();

        private static SiMock2RegisterMap reg_map;
        public static SiMock2RegisterMap Reg_Map
        {
            get
            {
                // Created on the first read and reused afterwards, so the register map is not
                // built until something asks for it.
                if (reg_map == null)
                {
                    reg_map = new SiMock2RegisterMap();
                }
                return reg_map;
            }
        }

        /// <summary>
        /// The null initializer runs before the static constructor, so the list assigned in
        /// Populate_Bundled_Projects is the value that remains.
        /// </summary>
        private static BundledProjectList bundled_projects = null;
        public static BundledProjectList Bundled_Projects
        {
            get { return SiMock2Globals.bundled_projects; }
            private set { SiMock2Globals.bundled_projects = value; }
        }

        /// <summary>
        /// Returns 1 for every part and revision; neither argument affects the result.
        /// </summary>
        public static int Latest_Production_Baseline_ID(PartID part_id, SiMock2DeviceRevision revision)
        {
            return 1;
        }

        /// <summary>
        /// Replaces the list and adds two entries, one per part variant, reusing the same locals.
        /// Each Add receives a newly created project object, so filling in the second entry leaves
        /// the first unchanged.
        /// </summary>
        private static void Populate_Bundled_Projects()
        {
            Bundled_Projects = new BundledProjectList();

            BoardTypeID board_targets;
            PartID part_id;
            string basename;
            string short_descr;
            string long_descr;
            MultiLineText typ_apps;
            MultiLineText freqs;

            SiMock2BundledProject new_bp;

            board_targets = BoardTypeID.EVB1_OR_2_OR_4;
            part_id = PartID.Si5332A_SiMock;
            basename = "SimulationXtal";
            short_descr = "Simulation of Si5332A input clock from 27 MHz XTAL source";
            long_descr = "This project simulates the Si5332A with its input connected to its internal 27 MHz " +
                  "oscillator. Its input clock is available as a buffered output and its DCXO is " +
                  "operational.";
            typ_apps = new MultiLineText("Wired Networking", "Low BER" );

            freqs = new MultiLineText( "156.25 MHz", "Low Phase Jitter", "125 MHz", "Low BER" );
            new_bp = new SiMock2BundledProject { Board_Targets = board_targets, 
                                                   Part_ID = part_id, 
                                               Basename = basename, 
                                            Short_Descr = short_descr, 
                                             Long_Descr = long_descr, 
                                  Typical_Applications = typ_apps, 
                         Sample_Frequencies = freqs };
            SiMock2Globals.Bundled_Projects.Add( new_bp );

            board_targets = BoardTypeID.EVB1_OR_2_OR_4;
            part_id = PartID.Si5332B_SiMock;
            basename = "SimulationXtal";
            short_descr = "Simulation of Si5332B input clock from 27 MHz XTAL source";
            long_descr = "This project simulates the Si5332B with its input connected to its internal 27 MHz " +
                  "oscillator. Its input clock is available as a buffered output and its DCXO is " +
                  "operational.";
            typ_apps = new MultiLineText("Wired Networking", "Low BER" );

            // The Si5332B entry lists only two sample frequency strings, where the Si5332A entry
            // lists four.
            freqs = new MultiLineText( "156.25 MHz", "Low Phase Jitter" );
            new_bp = new SiMock2BundledProject { Board_Targets = board_targets, 
                                                   Part_ID = part_id, 
                                               Basename = basename, 
                                            Short_Descr = short_descr, 
                                             Long_Descr = long_descr, 
                                  Typical_Applications = typ_apps, 
                         Sample_Frequencies = freqs };
            SiMock2Globals.Bundled_Projects.Add( new_bp );
        }

		public static int Min_Baseline_ID_For_Project_Write;

        /// <summary>
        /// Keyed by clock type; the static constructor stores one list each for NVM, Config and
        /// CRAM. Storing through the indexer means a repeated key overwrites its entry instead of
        /// throwing.
        /// </summary>
        public static Dictionary<ClockType, MultiLineText> Sample_Expressions = new Dictionary<ClockType, MultiLineText>();
        static SiMock2Globals()
        {
            Populate_Bundled_Projects();

            // The local is given a new MultiLineText before each store, so each key holds its own
            // object.
            var sample = new MultiLineText("EXPR1", "EXPR2", "C1", "EXPR3", "C2", "NVM1");
            Sample_Expressions[ClockType.NVM] = sample;

            sample = new MultiLineText("EXPR1", "EXPR2", "EXPR3", "NVM2", "C3", "EXPR4", "NVM1");
            Sample_Expressions[ClockType.Config] = sample;

            sample = new MultiLineText("X1", "X2", "C1", "EXPR3", "C2", "NVM1");
            Sample_Expressions[ClockType.CRAM] = sample;
        }

        /// <summary>
        /// Like Min_Baseline_ID_For_Project_Write, these fields are not set in this class and hold
        /// 0 until assigned.
        /// </summary>
        public static int Frac_Divider_Scaler;
        public static int Frac_Divider_Min;

		public static double Acceptable_Frquency_Error;
	}
}
