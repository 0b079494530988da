/*
 * Holds shared settings for Si5332 evaluation board testing: paired minimum and maximum limits for
 * supply voltages and rail currents, and a table mapping each supported board type to its test
 * project. The static constructor fills the table once, before any member is first used, and then
 * gives every entry the same generator project.
 */
using Com.ValmeRix.Timing.Device.Misc.EVBTesting;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc.EVBTesting;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc.EVBTesting
{
    public static class Si5332EVBTestGlobals
    {
        /// <summary>
        /// Returns the same literal on each read and is used as the generator project for every
        /// board type in the table.
        /// </summary>
        public static string Common_Generator_Project { get { return "Si5332_Common_Generator"; } }

        /// <summary>
        /// None of the limit fields has an initializer here, so each reads 0.0 until some other
        /// code assigns it.
        /// </summary>
        public static double MIN_1P8_VOLTS;
        public static double MAX_1P8_VOLTS;
        
        public static double MIN_2P5_VOLTS;
        public static double MAX_2P5_VOLTS;
        
        public static double MIN_3P3_VOLTS;
        public static double MAX_3P3_VOLTS;

        public static double VDDA_MIN_CURRENT;
        public static double VDDA_MAX_CURRENT;

        public static double VDDXTAL_MIN_CURRENT;
        public static double VDDXTAL_MAX_CURRENT;
        
        public static double VDD_DIG_MIN_CURRENT;
        public static double VDD_DIG_MAX_CURRENT;
        
        public static double VDD_OUT_MIN_CURRENT;
        public static double VDD_OUT_MAX_CURRENT;
        
        public static double VDD_CORE_MIN_CURRENT;
        public static double VDD_CORE_MAX_CURRENT;
        
        /// <summary>
        /// Keyed by board type. Each value carries the test project path for that board and, once
        /// the static constructor has run, the shared generator project path.
        /// </summary>
        public static EVBTestProjectTable<Si5332CEVB.BoardType> Project_Table;

        static Si5332EVBTestGlobals()
        {
            Project_Table                   = new EVBTestProjectTable<Si5332CEVB.BoardType>();
            Project_Table.Add(Si5332CEVB.BoardType.Si5332_Automotive_QFN_40, new EVBTestProjectInfo {Test_Project_Path = "Si5332_Automotive_QFN_40_EVB_Test" });
           
            Project_Table.Add(Si5332CEVB.BoardType.Si5332_Automotive_QFN_32, new EVBTestProjectInfo {Test_Project_Path = "Si5332_Automotive_QFN_32_EVB_Test" });

            Project_Table.Add(Si5332CEVB.BoardType.Si5357_QFN_32, new EVBTestProjectInfo { Test_Project_Path = "Si5357_QFN_32_EVB_Test" });
            
            Project_Table.Add(Si5332CEVB.BoardType.Si5332_Encapsulated_QFN_48, new EVBTestProjectInfo { Test_Project_Path = "Si5332_Encapsulated_QFN_48_EVB_Test" });
            
            Project_Table.Add(Si5332CEVB.BoardType.Si5332_Encapsulated_QFN_40, new EVBTestProjectInfo { Test_Project_Path = "Si5332_Encapsulated_QFN_40_EVB_Test" });

            Project_Table.Add(Si5332CEVB.BoardType.Si5332_Encapsulated_QFN_32, new EVBTestProjectInfo { Test_Project_Path = "Si5332_Encapsulated_QFN_32_EVB_Test" });
            
            Project_Table.Add(Si5332CEVB.BoardType.Si5332_QFN_48, new EVBTestProjectInfo { Test_Project_Path = "Si5332_QFN_48_EVB_Test" });
            
            Project_Table.Add(Si5332CEVB.BoardType.Si5332_QFN_40, new EVBTestProjectInfo { Test_Project_Path = "Si5332_QFN_40_EVB_Test" });
            
            Project_Table.Add(Si5332CEVB.BoardType.Si5332_QFN_32, new EVBTestProjectInfo { Test_Project_Path = "Si5332_QFN_32_EVB_Test" });

            // This runs after all the Add calls so that every entry gets the common generator
            // name. An entry added to the table later is not touched by this line.
            Project_Table.Values.ForEach(info =>info.Generator_Project_Path=Common_Generator_Project); 

        }

       
        
    }
}
