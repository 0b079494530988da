/*
 * Collects up to four profiles and renders them into one commented register map text; each profile
 * is a frequency plan, its output driver settings, a register map and a loop bandwidth. AddProfile
 * appends to four parallel lists, so index i across all of them forms profile i. WriteNVMFile then
 * builds the text profile by profile and returns it as ASCII bytes. When asked, it also writes the
 * text to the path given to the constructor.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;

using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;
using static Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.FlexClkHelper;
using Com.ValmeRix.Timing.Device.Si533x.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class Si5355FileWriter
    {
        /// <summary>
        /// Empty unless the path constructor is used; StreamWriter rejects an empty path, so
        /// sendToTextFile needs that constructor.
        /// </summary>
        string path;
        ArrayList plans;
        ArrayList outputDrivers;
        ArrayList maps;
        ArrayList secondaryLoopBwList;

        public Si5355FileWriter()
        {
            plans = new ArrayList();
            outputDrivers = new ArrayList();
            maps = new ArrayList();
            secondaryLoopBwList = new ArrayList();
            path = "";
        }

        public Si5355FileWriter(string pathAndFileName) : this()
        {
            path = pathAndFileName;
        }

        /// <summary>
        /// Adds one profile. The plan, driver, map and loop bandwidth lists stay index-aligned;
        /// this overload records Bw1M6, the bandwidth used when none is given.
        /// </summary>
        public void AddProfile(FreqPlanComponents plan, OutputDriverComponents[] driverConfig, RegisterMap map)
        {
            // The count is checked before adding, so profiles 1 to 4 are accepted and a fifth
            // throws.
            if (plans.Count > 3)
            {
                throw new System.ArgumentException("Maximum of 4 profiles");
            }

            int index = plans.Add(plan);
            index = outputDrivers.Add(driverConfig);
            index = maps.Add(map);
            index = secondaryLoopBwList.Add(Si5335LoopBandwidthOption.Bw1M6);
        }

        /// <summary>
        /// Same as the other overload but records the caller's loop bandwidth, keeping the four
        /// lists aligned.
        /// </summary>
        public void AddProfile(FreqPlanComponents plan, OutputDriverComponents[] driverConfig, Si5335LoopBandwidthOption loopBw, RegisterMap map)
        {
            if (plans.Count > 3)
            {
                throw new System.ArgumentException("Maximum of 4 profiles");
            }

            int index = plans.Add(plan);
            index = outputDrivers.Add(driverConfig);
            index = maps.Add(map);
            index = secondaryLoopBwList.Add(loopBw);
        }

        public byte[] WriteNVMFile(bool useSi5335, bool sendToTextFile)
        {
            MemoryStream stream = null;
            OutputDriverComponents[] driverRef = null;
            byte profileNumber = 0;
            RegisterMap map = null;

            StringBuilder fileContents = new StringBuilder();
            StreamWriter writer = null;
            byte[] binOut = null;

            // Picks the first profile index printed in the headers: 1 or 2 plans start at 3, 3
            // plans at 1, and 4 plans keep 0.
            if (plans.Count == 1)
            {
                profileNumber = 3;
            }
            else if (plans.Count == 2)
            {
                profileNumber = 3;
            }
            else if (plans.Count == 3)
            {
                profileNumber = 1;
            }

            try
            {
                // One timestamp is taken so every profile header shows the same time.
                DateTime timeStamp = DateTime.Now;

                for (int i = 0; i < plans.Count; i++)
                {
                    map = (RegisterMap)maps[i];

                    fileContents.Append("###############################################\r\n");
                    fileContents.Append("# Written On " + timeStamp.ToShortDateString() + " @ " + timeStamp.ToLongTimeString() + "\r\n");
                    fileContents.Append("# Profile Index " + profileNumber.ToString() + "\r\n");
                    fileContents.Append("# DAC Write Value " + Assembly.DAC_Value + "\r\n");

                    byte nvmVersion = 3;
                    fileContents.Append("# NVM Version " + nvmVersion.ToString() + "\r\n");

                    ArrayList list;
                    NVMPinMux mux = new NVMPinMux(map);

                    mux.OpenStuff(false, useSi5335, "", 0);

                    list = mux.ReadNVMPinOut();
                    for(int j = 0; j < list.Count; j++)
                    {
                        // Each pin-out line read from the mux becomes its own comment line.
                        fileContents.Append("# " + (string)list[j] + "\r\n");
                    }

                    // secondaryLoopBwList is read at the plan's index; both overloads add an entry.
                    if ((useSi5335)&&(((FreqPlanComponents)plans[i]).isPLLPoweredOn))
                    {
                        Si5335LoopBandwidthOption loopBw = (Si5335LoopBandwidthOption)secondaryLoopBwList[i];
                        // Only bypass and the 0.475 MHz option add a note; other options,
                        // including the Bw1M6 default, add none.
                        if (loopBw == Si5335LoopBandwidthOption.PllBypass)
                        {
                            fileContents.Append("# PLL We suggest you bypass Si5335's PLL (JTAG Param)\r\n");
                        }
                        else if (loopBw == Si5335LoopBandwidthOption.Bw475k)
                        {
                            fileContents.Append("# PLL We suggest you use Si5335's default PLL TC parameter (0.475 MHz)\r\n");
                        }
                    }

                    fileContents.Append(((FreqPlanComponents)plans[i]).ToRegMapFileString("#"));

                    // Drivers
                    driverRef = (OutputDriverComponents[])outputDrivers[i];
                    for (int clk = 0; clk < driverRef.Length; clk++)
                    {
                        fileContents.Append("# Driver for Clkgen" + clk.ToString() + "\r\n");
                        fileContents.Append(driverRef[clk].ToRegMapFileString("#"));
                    }

                    fileContents.Append("#PAGE	#REG	#VAL\r\n");

                    for (int r = 0; r < map.Count; r++)
                    {
                        int addr = map.Address(r);
                        // Only addresses up to 145 are written. The address is padded to three
                        // places and the value is hex padded to two: address 7 holding 0x5 becomes
                        // "  7", a tab, then "05".
                        if (addr <= 145)
                        {
                            fileContents.Append(addr.ToString().PadLeft(3, ' ') + "	" + map.GetRegister(addr).ToString("X").PadLeft(2, '0') + "\r\n");
                        }
                    }

                    fileContents.Append("###############################################\r\n");
                    // With 2 plans the index counts down, giving 3 then 2. Otherwise it counts up:
                    // 1 plan gives 3; 3 plans give 1, 2, 3; 4 plans give 0, 1, 2, 3.
                    if (plans.Count == 2)
                    {
                        profileNumber--;
                    }
                    else
                    {
                        profileNumber++;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            try
            {
                // 3500 is only the starting capacity; the stream grows if the text is longer.
                stream = new MemoryStream(3500);
            }
            catch (Exception e1)
            {
                throw new System.ArgumentException("Could not initialze stream.\r\n\r\n" + e1.Message + e1.StackTrace);
            }

            try
            {
                ASCIIEncoding encoding = new ASCIIEncoding();

                // ASCII encoding turns any non-ASCII character into '?' in the returned bytes.
                binOut = encoding.GetBytes(fileContents.ToString());

                stream.Write(binOut, 0, binOut.Length);
                stream.Flush();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Closing here keeps the data: ToArray still works on a closed MemoryStream, as
                // used at the end.
                if (stream != null)
                    stream.Close();
            }

            if (sendToTextFile)
            {
                try
                {
                    // The file is written through StreamWriter with its default UTF-8 encoding, so
                    // it matches the returned bytes only while the text is pure ASCII.
                    writer = new StreamWriter(this.path);

                    writer.Write(fileContents.ToString());
                    writer.Flush();
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    if (writer != null)
                        writer.Close();
                }
            }

            // The returned bytes hold the same text whether or not a file was written.
            return stream.ToArray();
        }
    }
}
