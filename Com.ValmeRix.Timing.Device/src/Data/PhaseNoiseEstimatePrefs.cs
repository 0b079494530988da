/*
 * Holds serializable preferences for a phase-noise estimate: the input noise mode, CSV paths,
 * whether to plot the input, and the RMS jitter integration band. Each property reads and writes
 * through the base class's Get_Property and Set_Property under a public static key string, so the
 * values sit in that keyed store rather than in fields. The constructor sets the defaults: Ideal
 * input mode, plotting on, and a band from 12 kHz to 20 MHz. The nested frequency type limits the
 * band edges to 10 Hz through 100 MHz.
 */
using Rule_Ranges = A.FrequencyRangeList;
using System;

using A;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;



namespace Com.ValmeRix.Timing.Device.Data
{
    [Serializable]
    public class PhaseNoiseEstimatePrefs : NotifyPropertyChanged
    {
        public PhaseNoiseEstimatePrefs()
        {
            Input_Phase_Noise_Mode = PhaseNoiseSimulator.InputPNMode.Ideal;
            Plot_Input = true;
            // The defaults are 12e3 and 20e6, and both fall inside the 10 to 1e8 span that
            // Frequency_Ranges allows.
            RMS_Jitter_Start_Freq = new JitterIntegrationBandwidthFrequency(12e3);
            RMS_Jitter_End_Freq = new JitterIntegrationBandwidthFrequency(f: 20e6);
        }

        public PhaseNoiseSimulator.InputPNMode Input_Phase_Noise_Mode
        {
            get => Get_Property<PhaseNoiseSimulator.InputPNMode>(Input_Phase_Noise_Mode_Key);
            set => Set_Property(Input_Phase_Noise_Mode_Key, value);
        }

        /// <summary>
        /// CSV file containing phase noise estimates to be used as input for filtering.
        /// </summary>
        public string Input_Phase_Noise_CSV_Filename
        {
            get => Get_Property<string>(Input_Phase_Noise_CSV_Filename_Key);
            set => Set_Property(Input_Phase_Noise_CSV_Filename_Key, value);
        }

        /// <summary>
        /// Path to CSV file where output results will be placed.
        /// </summary>
        public string Output
        {
            get => Get_Property<string>(Output_Key);
            set => Set_Property(Output_Key, value);
        }

        /// <summary>
        /// Path to CSV file where input results will be saved.
        /// </summary>
        public string Input
        {
            get => Get_Property<string>(Input_Key);
            set => Set_Property(Input_Key, value);
        }

        public bool Plot_Input
        {
            get => Get_Property<bool>(Plot_Input_Key);
            set => Set_Property(Plot_Input_Key, value);
        }

        public JitterIntegrationBandwidthFrequency RMS_Jitter_Start_Freq
        {
            get => Get_Property<JitterIntegrationBandwidthFrequency>(RMS_Jitter_Start_Freq_Key);
            set => Set_Property_Reference(RMS_Jitter_Start_Freq_Key, value);
        }

        public JitterIntegrationBandwidthFrequency RMS_Jitter_End_Freq
        {
            get => Get_Property<JitterIntegrationBandwidthFrequency>(RMS_Jitter_End_Freq_Key);
            set => Set_Property(RMS_Jitter_End_Freq_Key, value);
        }

        /// <summary>
        /// A ClockFrequency whose allowed range is narrowed for use as a jitter integration band
        /// edge.
        /// </summary>
        [Serializable]
        public class JitterIntegrationBandwidthFrequency : ClockFrequency
        {
            public JitterIntegrationBandwidthFrequency()
            { }
            /// <summary>
            /// The double is turned into a RationalFraction before it reaches the base constructor.
            /// </summary>
            public JitterIntegrationBandwidthFrequency(double f) : base(RationalFraction.From(f))
            { }
            /// <summary>
            /// Keeps the user-entered string alongside the fraction, which Clone relies on.
            /// </summary>
            public JitterIntegrationBandwidthFrequency(RationalFraction frac, string user) : base(frac, user)
            { }

            public override Rule_Ranges Frequency_Ranges()
            {
                // This replaces the base ranges with a single span from 10 to 1e8 hertz.
                return new Rule_Ranges { new HertzRangeDouble(10, 1e8) };
            }

            public JitterIntegrationBandwidthFrequency Clone()
            {
                // Builds a new instance from the current Frequency and Frequency_User values.
                return new JitterIntegrationBandwidthFrequency(this.Frequency, this.Frequency_User);
            }
        }


        /// <summary>
        /// These keys come from LN.ZZ lookups, unlike Add_Good_Secs_Key, which is the property's
        /// own name taken through nameof.
        /// </summary>
        public static string Input_Phase_Noise_Mode_Key = LN.ZZ(79593);
        public static string Input_Phase_Noise_CSV_Filename_Key = LN.ZZ(79638);
        public static string Output_Key = LN.ZZ(68297);
        public static string Input_Key = LN.ZZ(68286);
        public static string Plot_Input_Key = LN.ZZ(79699);
        public static string RMS_Jitter_Start_Freq_Key = LN.ZZ(79720);
        public static string RMS_Jitter_End_Freq_Key = LN.ZZ(79763);

        // The input phase-noise control's checkbox "Add good secs".
        public static string Add_Good_Secs_Key = nameof(Add_Good_Secs);
        public bool Add_Good_Secs
        {
            get => Get_Property<bool>(Add_Good_Secs_Key);
            set => Set_Property(Add_Good_Secs_Key, value);
        }

    }

    
}
