/*
 * Holds shared settings for Si538x evaluation-board tests as public static fields, and only
 * Project_Table is filled here. The static constructor runs once, before the first use of any
 * member, and loads 42 entries. Each entry is keyed by a project ID string and names one test
 * project resource and one generator project resource. The 42 keys use 22 distinct test resources
 * and four generator resources, so many keys load the same projects. The voltage limits, current
 * limits, generator project names and hex file names are never set in this class, so they keep
 * their defaults of 0.0 or null.
 */
using Com.ValmeRix.Timing.Device.Misc.EVBTesting;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc.EVBTesting
{
    /// <summary>
    /// The fields are static and not readonly, so any code can reassign them while the program
    /// runs, and every reader sees the new value.
    /// </summary>
    public static class Si538xEVBTestGlobals
    {
        /// <summary>
        /// Maps each project ID to an EVBTestProjectInfo that holds a Test_Project_Path and a
        /// Generator_Project_Path. It is written once, at the end of the static constructor, after
        /// all 42 entries have been added.
        /// </summary>
        public static EVBTestProjectTable<string> Project_Table;

        /// <summary>
        /// None of these four names is assigned here, so each stays null. The table entries do not
        /// read them and hold their generator paths as string literals instead.
        /// </summary>
        public static string Generator_Project_25MHz;
        public static string Generator_Project_48MHz;
        public static string Generator_Project_30p72MHz;
        public static string Generator_Project_5348;

        /// <summary>
        /// Minimum and maximum pairs for three supply levels. They are never assigned in this
        /// class, so each reads 0.0 until some code writes it.
        /// </summary>
        public static double MIN_1P8_VOLTS;
        public static double MAX_1P8_VOLTS;

        public static double MIN_2P5_VOLTS;
        public static double MAX_2P5_VOLTS;

        public static double MIN_3P3_VOLTS;
        public static double MAX_3P3_VOLTS;

        /// <summary>
        /// Current bounds come in min and max pairs for each device group and each supply (VDDA,
        /// VDDCORE, VDDOUT), which gives nine pairs across the three groups. None is assigned here,
        /// so each starts at 0.0.
        /// </summary>
        public static double SI5340_41_42_44_44H_45_VDDA_MIN_CURRENT;
        public static double SI5340_41_42_44_44H_45_VDDA_MAX_CURRENT;

        public static double SI5340_41_42_44_44H_45_VDDCORE_MIN_CURRENT;
        public static double SI5340_41_42_44_44H_45_VDDCORE_MAX_CURRENT;

        public static double SI5340_41_42_44_44H_45_VDDOUT_MIN_CURRENT;
        public static double SI5340_41_42_44_44H_45_VDDOUT_MAX_CURRENT;

        /// <summary>
        /// This second device group has the same three-supply layout as the group above and is also
        /// left at 0.0.
        /// </summary>
        public static double SI5346_47_48_VDDA_MIN_CURRENT;
        public static double SI5346_47_48_VDDA_MAX_CURRENT;

        public static double SI5346_47_48_VDDCORE_MIN_CURRENT;
        public static double SI5346_47_48_VDDCORE_MAX_CURRENT;

        public static double SI5346_47_48_VDDOUT_MIN_CURRENT;
        public static double SI5346_47_48_VDDOUT_MAX_CURRENT;

        /// <summary>
        /// This third device group follows the same layout and has the same 0.0 defaults.
        /// </summary>
        public static double SI5380_81_82_VDDA_MIN_CURRENT;
        public static double SI5380_81_82_VDDA_MAX_CURRENT;

        public static double SI5380_81_82_VDDCORE_MIN_CURRENT;
        public static double SI5380_81_82_VDDCORE_MAX_CURRENT;

        public static double SI5380_81_82_VDDOUT_MIN_CURRENT;
        public static double SI5380_81_82_VDDOUT_MAX_CURRENT;

        /// <summary>
        /// A single pair that is not split by device group. It is also unassigned, so both values
        /// read 0.0.
        /// </summary>
        public static double VSS_MIN_CURRENT;
        public static double VSS_MAX_CURRENT;

        /// <summary>
        /// Three file-name strings that are not assigned here, so all of them are null until some
        /// code sets them.
        /// </summary>
        public static string Firmware_HEX_File;
        public static string HEX_FILE_5380;
        public static string HEX_FILE_5121x;

        /// <summary>
        /// The runtime runs this once, before any static member is read, and other threads that
        /// touch the class wait until it finishes, so they see the finished table. If it throws,
        /// the type cannot be used, and every later access raises TypeInitializationException.
        /// </summary>
        static Si538xEVBTestGlobals()
        {
            // The table is filled as a local and stored in Project_Table only after the last Add,
            // so the field never refers to a partly built table. Of the 42 entries, 21 use the
            // 25MHz generator, 16 use the 48MHz one, 4 use the 30p72MHz one and 1 uses the 5348
            // one.
            EVBTestProjectTable<string> project_table = new EVBTestProjectTable<string>();

            // Test Projects and correlated Generator Projects per Si5340_41_44H-2_44_45-EB-E

            // Project 1 AQJY39, REV A, and C and Generator_Project_25MHz
            project_table.Add("AQJY39", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectRevA_to_C.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine" });
            project_table.Add("ARXYH7", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectRevA_to_C.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine" });
            project_table.Add("AKJU9C", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectRevA_to_C.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine" });
            project_table.Add("ARGS9H", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectRevA_to_C.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine" });
            project_table.Add("18841RM1", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectRevA_to_C.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine" });
            project_table.Add("18841QM1", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectRevA_to_C.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine" });
            project_table.Add("ARGS9G", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectRevA_to_C.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine" });
            project_table.Add("AQKD3N", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectRevA_to_C.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine" });
            project_table.Add("AKVEGA", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectRevA_to_C.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine" });
            project_table.Add("ARFPTA", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectRevA_to_C.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine" });
            // This is the first key in the block with its own test resource, and it uses the 48MHz
            // generator instead of the 25MHz one.
            project_table.Add("23141AM1", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project23141AM1.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine" });
            project_table.Add("AKISSY", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectRevA_to_C.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine" });
            // Only this entry uses the 225800AM22 test resource. Nothing derives the key from the
            // path, so a lookup has to match the key text exactly as written here.
            project_table.Add("225800AM2", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project225800AM22.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine" });
            project_table.Add("AMNC6K", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectRevA_to_C.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine" });
            // Suffix-B keys such as this one, AKISSYB, AMNC6KB and 225800CM30GM1B carry the same
            // paths as their keys without the suffix, so both IDs load identical projects.
            project_table.Add("23141AM1B", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project23141AM1.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine" });
            project_table.Add("AKISSYB", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectRevA_to_C.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine" });
            // Starts the 30p72MHz set: this key, its B and C variants and 244020GM1C all share the
            // 225800CM30GM1 test resource and that generator.
            project_table.Add("225800CM30GM1", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project225800CM30GM1.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_30p72MHz.slabtimingengine" });
            project_table.Add("AMNC6KB", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectRevA_to_C.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine" });
            project_table.Add("225800CM30GM1B", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project225800CM30GM1.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_30p72MHz.slabtimingengine" });
            project_table.Add("225800CM30GM1C", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project225800CM30GM1.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_30p72MHz.slabtimingengine" });
            // This key has a different ID prefix but the same test and generator paths as the
            // 225800CM30GM1 keys.
            project_table.Add("244020GM1C", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project225800CM30GM1.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_30p72MHz.slabtimingengine" });
            // This is the only entry that uses the 5348 generator resource, and the only one that
            // uses the EVB_TEST_PROJECT1 test resource.
            project_table.Add("EVB_5340_TEST_PROJECT1", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_EVB_TEST_PROJECT1.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_5348.slabtimingengine"});
            
        
            // Project 2 in 25MHz_To_156p25MHz.pptx 
            project_table.Add("225030B", new EVBTestProjectInfo() {   Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project225030B.slabtimingengine",   Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine"  });
            project_table.Add("225030B2",   new EVBTestProjectInfo() {   Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project225030B2.slabtimingengine",  Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine"  });
            project_table.Add("235230A",   new EVBTestProjectInfo() {   Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project235230A.slabtimingengine",  Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine"  });

            // Project 3 in 25MHz_To_156p25MHz.pptx, Two Break out Test Projects.
            project_table.Add("225030BA",   new EVBTestProjectInfo() {   Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project225030B.slabtimingengine",  Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine"  });
            project_table.Add("225030B2A",   new EVBTestProjectInfo() {  Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project225030B2.slabtimingengine",  Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine"  });
         
            // Project 4 in 25MHz_To_156p25MHz.pptx
            project_table.Add("236010A", new EVBTestProjectInfo() {   Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project236010A.slabtimingengine",   Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine"  });
            project_table.Add("235230AN", new EVBTestProjectInfo() {   Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project235230AN.slabtimingengine",   Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_25MHz.slabtimingengine"  });

            // Project 5 in 25MHz_To_156p25MHz.pptx
            project_table.Add("23C030A",   new EVBTestProjectInfo() {   Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project23C030A.slabtimingengine", Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine"  });
            project_table.Add("23C030A1",  new EVBTestProjectInfo() {   Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project23C030A1.slabtimingengine",   Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine"  });
            // Where a key has a hyphen, its resource name has an underscore in that place, for
            // example 23C030A-T and 23C030A_T. The table stores both spellings as written, with no
            // conversion.
            project_table.Add("23C030A-T", new EVBTestProjectInfo() {   Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project23C030A_T.slabtimingengine",   Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine"  });
            project_table.Add("23C030A1-T",new EVBTestProjectInfo() {   Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project23C030A1_T.slabtimingengine",   Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine"  });

            // 206741CM1A-T Projects
            project_table.Add("206741CM1A_3", new EVBTestProjectInfo() {  Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project206741CM1A_TO_3.slabtimingengine",   Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine"  });
            project_table.Add("206741CM1A_T", new EVBTestProjectInfo() {  Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_Project206741CM1A_TO_3.slabtimingengine",   Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine"  });

            // Legacy Projects
            project_table.Add("PTN02A_3",  new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectLegacy_PTN02A_to_3.slabtimingengine",   Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine"  });
            project_table.Add("PTN02A_N",  new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectLegacy_PTN02A_TO_N.slabtimingengine",   Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine"  });
            project_table.Add("PTN02B_3A", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectLegacy_PTN02B_to_3A.slabtimingengine",  Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine"  });
            project_table.Add("PTN02B_NA", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectLegacy_PTN02B_TO_NA.slabtimingengine",  Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine"  });
            project_table.Add("PTN02C_3",  new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectLegacy_PTN02C_to_3.slabtimingengine",   Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine"  });
            project_table.Add("PTN02C_N",  new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectLegacy_PTN02C_TO_N.slabtimingengine",   Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine"  });
            // PTN02D has only this _3 entry, with no matching _N key beside it.
            project_table.Add("PTN02D_3", new EVBTestProjectInfo() { Test_Project_Path = "Si538x.Resources.EVB_Testing.Test_Projects.Si538x_ProjectLegacy_PTN02D_to_3.slabtimingengine",  Generator_Project_Path = "Si538x.Resources.EVB_Testing.Generator_Projects.Si538x_Generator_Project_48MHz.slabtimingengine"  });

            // This is the only write to Project_Table in this class. Because the field is public
            // and not readonly, other code can still replace the whole table later.
            Project_Table = project_table;
        }
    }
}
