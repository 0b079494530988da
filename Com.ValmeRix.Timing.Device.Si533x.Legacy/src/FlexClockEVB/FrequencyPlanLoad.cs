using RationalFraction = Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.LegacyRationalFraction;
using System;
using System.Collections;
using System.Data;
using System.Xml;
using System.IO;
using System.Reflection;
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{

    /// <summary>
    /// Used to load Frequency plans from a data file (XML file)
    /// </summary>
    public class FrequencyPlanLoad
    {

        private DataTable dataTable;
        private ChipTypeOption chipType;

        #region Field Names

        private static string estrNum = XZBMBA.ZN(55156);

        private static string fieldDel = Environment.NewLine;

        private static string strBW = XZBMBA.ZN(55205);

        private static string strCLKIN = XZBMBA.ZN(55239);

        private static string strK = XZBMBA.ZN(55267);

        private static string strOUT = XZBMBA.ZN(55295);

        private static string strOUT2 = XZBMBA.ZN(55325);

        private static string strOUT3 = XZBMBA.ZN(55357);

        private static string strOUT4 = XZBMBA.ZN(55389);

        private static string strOUT5 = XZBMBA.ZN(55421);

        private static string strOUT6 = XZBMBA.ZN(55453);

        private static string strOUT7 = XZBMBA.ZN(55485);

        private static string strPN = XZBMBA.ZN(55517);

        private static string strX1 = XZBMBA.ZN(55545);

        private static string strXA = XZBMBA.ZN(55574);

        private static string strXTAL = XZBMBA.ZN(55604);

        private static string strPPF = XZBMBA.ZN(55634);

        private static string strOPFval = XZBMBA.ZN(55664);

        private static string strNote = XZBMBA.ZN(55697);


        #endregion

        /// <summary>
        /// Normal constructor.  This constructor is called after a file is loaded containing all the plans in one data table.
        /// </summary>
        /// <param name="chipType">either ChipTypeOption.Si5330 or Si5334</param>
        /// <param name="plans">a data table containing the plans</param>
        public FrequencyPlanLoad(ChipTypeOption chipType, DataTable plans)
        {
            // Chip type zero and Si5338 are rejected here, so every later branch only has to tell
            // Si5330 from Si5334; any other enum value gets past this check and makes the Make
            // methods return null.
            if (chipType == ChipTypeOption.Si533x || chipType == 0)
            {
                // If chip type is Si5338, may need to distinguish between Si5332 and Si5338, and potentially
                // a new enumeration may need to be added.
                throw new ArgumentOutOfRangeException("", XZBMBA.ZN(55728));
            }

            this.chipType = chipType;
            this.dataTable = plans;
        }



        /// <summary>
        /// Loads the Si5330 frequency plan data file.
        /// XML file created by Excel spreadsheet.  User should verify all values in case somthing has changed.
        /// </summary>
        /// <returns>a data table containing the plans</returns>
        public static DataTable LoadSi5330PlansToDataTable()
        {


            Identifier id = new Identifier();
            Assembly a = Assembly.GetAssembly(id.GetType());
            // The resource name has to match the embedded resource exactly; if it does not, the
            // stream is null and the failure only shows up when LoadPlansToDataTable reads it.
            Stream strm = a.GetManifestResourceStream(XZBMBA.ZN(55786));

            return LoadPlansToDataTable(strm);
        }

        /// <summary>
        /// Loads the Si5334 frequency plan data file.
        /// XML file created by Excel spreadsheet.  User should verify all values in case somthing has changed.
        /// </summary>
        /// <returns>a data table containing the plans</returns>
        public static DataTable LoadSi5334PlansToDataTable()
        {
            Identifier id = new Identifier();
            Assembly a = Assembly.GetAssembly(id.GetType());
            Stream strm = a.GetManifestResourceStream(XZBMBA.ZN(55826));

            return LoadPlansToDataTable(strm);
        }

       
        /// <summary>
        /// Loads the specified data file.
        /// </summary>
        /// <param name="strm">The input data.</param>
        /// <returns>the first table of the data</returns>
        public static DataTable LoadPlansToDataTable(Stream strm)
        {

            // The stream is read through XmlTextReader so that the resolver can be turned off
            // before ReadXml runs, which keeps external entities and DTDs from being fetched.
            XmlTextReader reader = new XmlTextReader(strm);
            reader.XmlResolver = null;
            DataSet ds = new DataSet();

            try
            {
                // ReadXml infers the schema from the data, so every column comes back as a string;
                // the rest of the class casts to string and parses numbers itself because of this.
                ds.ReadXml(reader);
                reader.Close();

                strm.Close();

                // Only the first table inferred from the file is used, and a file with no rows or
                // elements throws here.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {

                // The original exception is wrapped with its message and stack trace as plain
                // text, so callers can no longer catch it by its specific type.
                throw new Exception(ex.Message + ex.StackTrace);

            }
        }


        /// <summary>
        /// The data table of plans
        /// </summary>
        public DataTable CurrentPlans
        {
            get
            {
                return this.dataTable;
            }
        }

        /// <summary>
        /// Gets a part number from a row.
        /// Row starts at 1, but the underlying data table, the first row is 0.
        /// </summary>
        /// <param name="rowNumber">The row number.</param>
        /// <returns>the corresponding part number for the row</returns>
        public string GetPartNumber(int rowNumber)
        {
            // Callers pass 1-based row numbers, so row 1 maps to table index 0; a row number of 0
            // or one past the row count throws from the Rows indexer.
            rowNumber--;
            // The cast assumes ReadXml stored the column as a string, so a missing column or a
            // DBNull cell throws instead of giving an empty part number.
            return (string)dataTable.Rows[rowNumber][strPN];
        }


        /// <summary>
        /// Parses the records from the data table to make a frequency plan.
        /// </summary>
        /// <returns>A frequency plan object describing what the device must do to produce the requested frequencies</returns>
        public FreqPlanComponents MakeFrequencyPlan(int rowNumber)
        {
            FreqPlanComponents result = null;

            if (chipType == ChipTypeOption.Si5334)
            {
                result = Make5334FrequencyPlan(rowNumber);
            }
            else if (chipType == ChipTypeOption.Si5330)
            {
                result = Make5330FrequencyPlan(rowNumber);
            }

            return result;

        }

        /// <summary>
        /// Creates the output driver profile.
        /// </summary>
        /// <param name="rowNumber">The row number.</param>
        public OutputDriverComponents[] MakeOutputDriverProfile(int rowNumber)
        {
            if (chipType == ChipTypeOption.Si5334)
            {
                return Make5334OutputDriverProfile(rowNumber);
            }
            else if (chipType == ChipTypeOption.Si5330)
            {
                return Make5330OutputDriverProfile(rowNumber);
            }
            else
            {
                return null;
            }

        }



        public SSComponents[] MakeSSProfile(int rowNumber)
        {
            string partnum = GetPartNumber(rowNumber);

            if (chipType == ChipTypeOption.Si5334)
            {
                // Spread spectrum is only produced for Si5334 part numbers that contain one of
                // these two markers; every other row, and every Si5330 row, gets null.
                if (partnum.IndexOf(XZBMBA.ZN(55888)) > -1
            || partnum.IndexOf(XZBMBA.ZN(55897)) > -1
            )
                {
                    FreqPlanComponents plan = Make5334FrequencyPlan(rowNumber);
                    // One spread-spectrum entry is made per output clock of the plan, so the array
                    // length follows plan.outClks.
                    SSComponents[] ss = new SSComponents[plan.outClks.Length];

                    for (int i = 0; i < plan.outClks.Length; i++)
                    {
                        ss[i] = new SSComponents();
                        ss[i].direction = FlexClk.SpreadDirection.Down;
                        ss[i].isSSOn = true;
                        ss[i].modulationRateHz = 31500.0;
                        ss[i].multisynth = plan.outClks[i].dividerID;
                        // The multisynth frequency is the output frequency multiplied back up by
                        // the output divider. For example, a 2.5 MHz output with dividerOD 4 gives
                        // a 10 MHz multisynth.
                        ss[i].multisynthFreqHz = new RationalFraction(plan.outClks[i].dividerOD) * plan.outClks[i].freqFrac;
                        // The 0.005 spread is a 0.5 % down-spread, used with the 31.5 kHz
                        // modulation rate set above.
                        ss[i].spreadRate = 0.005;
                        ss[i].numClocks = 1;
                    }
                    return ss;

                }
            }

            return null;
        }

        public string MakeDescription(int rowNumber)
        {
            rowNumber--;

            DataRow row = dataTable.Rows[rowNumber];
            string description = "";

            if (chipType == ChipTypeOption.Si5330)
            {
                description += (string)row[strPN] + fieldDel;
                description += (string)row[strCLKIN] + fieldDel;
                description += "XTAL/X1/XA:  " + (string)row[strXA] + fieldDel;
                description += strK + (string)row[strBW] + fieldDel;
                description += strX1 + (string)row[strXTAL] + fieldDel;
                description += strPPF + (string)row[strOPFval] + fieldDel;
            }
            else
            {
                string crystalfreq = (string)row[strXA];
                // When the crystal column contains "None", the crystal text is dropped; otherwise
                // it gets a label. The raw column is still appended on the Fvco line in both
                // cases.
                if (crystalfreq.IndexOf("None") > -1)
                {
                    crystalfreq = "";
                }
                else
                {
                    crystalfreq = "XTAL/X1/XA:  " + crystalfreq;
                }
                string pn = (string)row[strPN];
                description += pn + fieldDel;
                description += strBW + (string)row[strBW] + ",      Fvco:  " + (string)row[strXA] + crystalfreq + fieldDel;
                description += "OUT0" + (string)row[strOUT] + ", Use:" + (string)row[strOUT2] + fieldDel;
                description += "OUT1" + (string)row[strOUT3] + ", Use:" + (string)row[strOUT4] + fieldDel;
                description += "OUT2" + (string)row[strOUT5] + ", Use:" + (string)row[strOUT6] + fieldDel;
                // OUT3 reuses the OUT0 usage column (strOUT2); Make5334OutputDriverProfile makes
                // the same pairing, so both have to change together.
                description += "OUT3" + (string)row[strOUT7] + ", Use:" + (string)row[strOUT2] + fieldDel;
                // The spread-spectrum note depends on the part number containing estrNum or "507",
                // which is a different test from the one MakeSSProfile uses.
                if (pn.IndexOf(estrNum) > -1
                || pn.IndexOf("507") > -1
                )
                {
                    description += "Spread Spectrum Used on OUT0 and OUT1" + fieldDel;
                }
            }

            return description;
        }

        /// <summary>
        /// This builds the same text as MakeDescription, except that the Si5330 branch leaves out
        /// the part number and each usage value goes on its own line.
        /// </summary>
        public string MakeDescription2(int rowNumber)
        {
            rowNumber--;

            DataRow row = dataTable.Rows[rowNumber];

            string description = "";

            if (chipType == ChipTypeOption.Si5330)
            {
                description += (string)row[strCLKIN] + fieldDel;
                description += "XTAL/X1/XA:  " + (string)row[strXA] + fieldDel;
                description += strK + (string)row[strBW] + fieldDel;
                description += strX1 + (string)row[strXTAL] + fieldDel;
                description += strPPF + (string)row[strOPFval] + fieldDel;
            }
            else
            {
                string crystalfreq = (string)row[strXA];
                if (crystalfreq.IndexOf("None") > -1)
                {
                    crystalfreq = "";
                }
                else
                {
                    crystalfreq = "XTAL/X1/XA:  " + crystalfreq;
                }
                string pn = (string)row[strPN];
                description += pn + fieldDel;
                description += strBW + (string)row[strBW] + ",      Fvco:  " + (string)row[strXA] + crystalfreq + fieldDel;
                description += "OUT0" + (string)row[strOUT] + ", Use:" + fieldDel + (string)row[strOUT2] + fieldDel;
                description += "OUT1" + (string)row[strOUT3] + ", Use:" + fieldDel + (string)row[strOUT4] + fieldDel;
                description += "OUT2" + (string)row[strOUT5] + ", Use:" + fieldDel + (string)row[strOUT6] + fieldDel;
                description += "OUT3" + (string)row[strOUT7] + ", Use:" + fieldDel + (string)row[strOUT2] + fieldDel;
                if (pn.IndexOf(estrNum) > -1
                || pn.IndexOf("507") > -1
                )
                {
                    description += "Spread Spectrum Used on OUT0 and OUT1" + fieldDel;
                }
            }

            return description;
        }



        /// <summary>
        /// Parses the 5334 output driver profile for driver settings.
        /// </summary>
        /// <param name="rowNumber">The row number.</param>
        private OutputDriverComponents[] Make5334OutputDriverProfile(int rowNumber)
        {
            rowNumber--;
            OutputDriverComponents[] outputDriverComps = new OutputDriverComponents[4];

            string[] outs = new string[4];

            // Each entry is expected to look like "<volts>V <driver>", for example "3.3V LVDS".
            // The voltage comes before the space and the driver name after it.
            outs[0] = (string)dataTable.Rows[rowNumber][strOUT2];// Defines how to connect the physical differential output to actual usage
            outs[1] = (string)dataTable.Rows[rowNumber][strOUT4];// Defines how to connect the physical differential output to actual usage
            outs[2] = (string)dataTable.Rows[rowNumber][strOUT6];// Defines how to connect the physical differential output to actual usage
            outs[3] = (string)dataTable.Rows[rowNumber][strOUT2];// Defines how to connect the physical differential output to actual usage


            for (int i = 0; i < outs.Length; i++)
            {
                // Split never returns an empty array, so the length check below never fires; a
                // cell with no space throws IndexOutOfRangeException when index 1 is read.
                string[] voltageList = outs[i].Split(' ');
                if (voltageList.Length == 0)
                {
                    throw new Exception(XZBMBA.ZN(55924));
                }

                // double.Parse uses the current culture, so a decimal point can fail to parse on
                // systems whose culture uses a comma.
                double voltage = double.Parse(voltageList[0].TrimEnd('V'));
                string drvstr = voltageList[1].Trim();

                OutputDriver.OutputType outType = OutputDriver.GetOutputType(voltage, drvstr);
                if (outType == OutputDriver.OutputType.INVALID_OPTION)
                {
                    throw new Exception(XZBMBA.ZN(56039));
                }

                outputDriverComps[i] = new OutputDriverComponents();
                outputDriverComps[i].drvConfig = outType;
                outputDriverComps[i].isPowered = true;
                outputDriverComps[i].isEnabled = true;
                // Every driver is written as powered, enabled and with state code 1; the table
                // gives only the driver type.
                outputDriverComps[i].drvStateCode = 1;

            }

            return outputDriverComps;
        }

        /// <summary>
        /// Parses the 5330 output driver profile for driver settings.
        /// </summary>
        /// <param name="rowNumber">The row number.</param>
        private OutputDriverComponents[] Make5330OutputDriverProfile(int rowNumber)
        {
            rowNumber--;
            OutputDriverComponents[] outputDriverComps = new OutputDriverComponents[4];

            for (int i = 0; i < outputDriverComps.Length; i++)
            {
                // On the Si5330 all four drivers are configured from the same single column, so
                // every output gets the same driver type.
                string[] voltageList = ((string)dataTable.Rows[rowNumber][strBW]).Split(' ');
                if (voltageList.Length == 0)
                {
                    throw new Exception(XZBMBA.ZN(55924));
                }

                double voltage = double.Parse(voltageList[0].TrimEnd('V'));
                string drvstr = voltageList[1].Trim();

                OutputDriver.OutputType outType = OutputDriver.GetOutputType(voltage, drvstr);
                if (outType == OutputDriver.OutputType.INVALID_OPTION)
                {
                    throw new Exception(XZBMBA.ZN(56039));
                }

                outputDriverComps[i] = new OutputDriverComponents();
                outputDriverComps[i].drvConfig = outType;
                outputDriverComps[i].isPowered = true;
                outputDriverComps[i].isEnabled = true;
                outputDriverComps[i].drvStateCode = 1;

            }

            return outputDriverComps;
        }


       

        /// <summary>
        /// Makes the 5334 frequency plan.
        /// </summary>
        private FreqPlanComponents Make5334FrequencyPlan(int rowNumber)
        {
            rowNumber--;

            // Table frequencies are in MHz; ConvertFrequency turns them into an exact Hz fraction.
            RationalFraction finHz = ConvertFrequency(double.Parse((string)dataTable.Rows[rowNumber][strCLKIN]));

            RationalFraction[] foutsHz = new RationalFraction[4];
            foutsHz[0] = ConvertFrequency(double.Parse((string)dataTable.Rows[rowNumber][strOUT]));
            foutsHz[1] = ConvertFrequency(double.Parse((string)dataTable.Rows[rowNumber][strOUT3]));
            foutsHz[2] = ConvertFrequency(double.Parse((string)dataTable.Rows[rowNumber][strOUT5]));
            foutsHz[3] = ConvertFrequency(double.Parse((string)dataTable.Rows[rowNumber][strOUT7]));


            FrequencyPlanPLLScanAdvanced planner = new FrequencyPlanPLLScanAdvanced();
            ArrayList dividerChains = planner.FindAllSolutions(finHz, foutsHz);
            // Index 0 takes the first ranked solution; FindBestSolution is responsible for what
            // happens when no solution is found.
            FreqPlanComponents plan = planner.FindBestSolution(dividerChains, 0);

            plan.inputModeFdbk = InputModeType.OFF;
            plan.muxOutFb = MuxOutType.FbClk;

            // Only the clock-input branch looks at the strXTAL column, to choose between
            // single-ended and differential input modes.
            if (((string)dataTable.Rows[rowNumber][strCLKIN]).IndexOf(XZBMBA.ZN(56126)) > -1)
            {
                // it's an input (i.e clock input (not the crystal)

                if (((string)dataTable.Rows[rowNumber][strXTAL]).IndexOf(XZBMBA.ZN(56129)) > -1)
                {
                    plan.inputModeClkin = InputModeType.CMOS_SSTL_HSTL;
                }
                else
                {
                    plan.inputModeClkin = InputModeType.LVDS_LVPECL_HCSL;
                }

                // When P0 is greater than 1 the reference mux has to take the divided clock, or
                // the PFD would see an undivided input.
                if (plan.dividerP0 > 1)
                {
                    plan.muxOutRef = MuxOutType.DivRefClk;
                }
                else
                {
                    plan.muxOutRef = MuxOutType.RefClk;
                }

            }
            else
            {
                plan.inputModeClkin = InputModeType.Crystal;
                plan.muxOutRef = MuxOutType.XoClk;
            }



            return plan;
        }

        private RationalFraction ConvertFrequency(double value)
        {
            RationalFraction result = null;

            // These values are compared exactly as doubles, so the table text has to parse to
            // these exact digits or the rounded fallback below is used.
            if (value == 161.1328125)
            {// special case since not in the lookup table
                // 10312500000 / 64 = 161132812.5 Hz, which is exact, whereas 161.1328125 MHz times
                // 1e6 is built from a double.
                result = (new RationalFraction(10312500000.0) / new RationalFraction(64));
            }
            else if (value == 74.17582418)
            {// special case since not in the lookup table
                // 74.25 MHz × 1000/1001 ≈ 74.175824 MHz; the rational form avoids the error from
                // the rounded decimal.
                result = (new RationalFraction(74250000.0)) * (new RationalFraction(1000) / new RationalFraction(1001));
            }
            else if (value == 148.3516484)
            {// special case since not in the lookup table
                result = (new RationalFraction(148500000.0)) * (new RationalFraction(1000) / new RationalFraction(1001));
            }
            else
            {
                // Other values are scaled from MHz to Hz as a double, so the fraction carries any
                // binary rounding in value.
                result = new RationalFraction(value * 1000000);
            }

            return result;
        }

        /// <summary>
        /// Makes the 5330 frequency plan.
        /// </summary>
        private FreqPlanComponents Make5330FrequencyPlan(int rowNumber)
        {
            rowNumber--;
            // hard code in 5MHz output frequency
            FreqPlanComponents plan = new FreqPlanComponents(5000000);

            plan.inputModeFdbk = InputModeType.OFF;

            // A strXTAL value containing this marker picks differential input; anything else falls
            // back to single-ended.
            if (((string)dataTable.Rows[rowNumber][strXTAL]).IndexOf(XZBMBA.ZN(56136)) > -1)
            {
                plan.inputModeClkin = InputModeType.LVDS_LVPECL_HCSL;
            }
            else
            {
                plan.inputModeClkin = InputModeType.CMOS_SSTL_HSTL;
            }

            plan.muxOutRef = MuxOutType.NoClk;
            plan.muxOutFb = MuxOutType.NoClk;

            plan.isPLLPoweredOn = false;
            plan.usePLL = false;
            plan.useInternalFB = true;
            for (byte i = 0; i < 4; i++)
            {
                plan.SetOutputChannel(i, new OutputClockComponents(new RationalFraction(5000000), OutputClockComponents.ODInputModeType.CLKIN));
            }

            return plan;
        }


    }
}
