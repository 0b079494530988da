/*
 * Collects up to four profiles, each made of a frequency plan, its output driver settings, a
 * register map and a loop bandwidth, and writes them as one text NVM file. The four lists are kept
 * in step by index: AddProfile adds to all of them together, and WriteNVMFile reads entry i from
 * each. WriteNVMFile renders every profile as comment lines plus register address/value lines. It
 * returns the text as ASCII bytes and can also save it to a file.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using Com.ValmeRix.Timing.Device.Si533x.Legacy;
using System.IO;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    public class Si5355FileWriter
    {
        /// <summary>
        /// Target path for the optional text file; the default constructor sets a fixed path, which
        /// the other constructor replaces.
        /// </summary>
        string m_fileName;
        ArrayList m_plans;
        ArrayList m_drivers;
        ArrayList m_maps;
        ArrayList m_bws;

        public Si5355FileWriter()
        {
            m_plans = new ArrayList();
            m_drivers = new ArrayList();
            m_maps = new ArrayList();
            m_bws = new ArrayList();
            m_fileName = "C:\\Valmerix\\Si5338\\PythonConfigs\\Si5338EVALUATION_NVM.txt";
        }
        public Si5355FileWriter(string pathAndFileName):
            this()
        {
            m_fileName = pathAndFileName;
        }
        public void AddProfile(FreqPlanComponents plan, OutputDriverComponents[] driverConfig, RegisterMap map)
        {
            // Four profiles is the limit: the check throws when four are already stored, before
            // any list is touched.
            if (m_plans.Count > 3)
            {
                throw new ArgumentException("This configuration can only hold 4 profiles.");
            }
            int i = m_plans.Add(plan);
            int j = this.m_drivers.Add(driverConfig);
            int k = m_maps.Add(map);
            m_bws.Add(FlexClkHelper.Si5335LoopBandwidthOption.DefaultBw);
        }

        /// <summary>
        /// The overload without a bandwidth stores DefaultBw, so m_bws stays aligned with m_plans
        /// by index when writing a Si5335 file with the PLL on.
        /// </summary>
        public void AddProfile(FreqPlanComponents plan, OutputDriverComponents[] driverConfig,
            FlexClkHelper.Si5335LoopBandwidthOption loopBw, RegisterMap map)
        {
            // Same limit as the other overload, checked before any of the four lists grows.
            if (m_plans.Count > 3)
            {
                throw new ArgumentException("This configuration can only hold 4 profiles.");
            }
            int i = m_plans.Add(plan);
            int j = this.m_drivers.Add(driverConfig);
            int k = m_maps.Add(map);
            int l = m_bws.Add(loopBw);
        }

        public byte[] WriteNVMFile(Boolean useSi5335, Boolean sendToTextFile)
        {
            MemoryStream s = null;
            OutputDriverComponents[] drivers = null;
            RegisterMap map = null;
            Byte profileMask = 0x00;
            StringBuilder text = new StringBuilder();
            StreamWriter sw = null;
            Byte[] temp = null;

            // Sets the starting serial mask, which changes after each profile. One profile writes
            // 3; two write 3 then 2; three write 1, 2, 3. Four match no branch, so they start at 0
            // and write 0 to 3.
            if (m_plans.Count == 1)
            {
                profileMask = 0x03;
            }
            else if (m_plans.Count == 2)
            {
                profileMask = 0x03;
            }
            else if (m_plans.Count == 3)
            {
                profileMask = 0x01;
            }
            try
            {
                // The timestamp is taken once, so every profile header carries the same time.
                DateTime now = DateTime.Now;
                // With no profiles this loop writes nothing and an empty array is returned.
                for (int i = 0; i < m_plans.Count; i++)
                {
                    map = (RegisterMap)this.m_maps[i];
                    text.Append("\r\n");
                    text.Append("#Written by the Si533x_Library " + now.ToShortDateString() + " " + now.ToLongTimeString() + "\r\n");
                    
                    text.Append("SER#:" + profileMask.ToString() + "\r\n");
                    text.Append("BUILD DATE:" + Identifier.GLOBAL_BUILD_DATE + "\r\n");
                    // The device target is written as 3 in every profile.
                    Byte deviceTarget = 3;
                    text.Append("DEVSEL:" + deviceTarget.ToString() + "\r\n");
                    // Pin-mux lines are read from this profile's register map and written as
                    // comments.
                    NVMPinMux pm = new NVMPinMux(map);
                    pm.OpenStuff(false, useSi5335, "", 0);
                    ArrayList op = pm.ReadNVMPinOut();
                    for (int j = 0; j < op.Count; j++)
                    {
                        text.Append("#" + (string)op[j] + "\r\n");
                    }
                    if (useSi5335)
                    {
                        // The bandwidth note is written only for Si5335 with the PLL powered; any
                        // option other than the two checked adds no line.
                        if (((FreqPlanComponents)m_plans[i]).isPLLPoweredOn)
                        {
                            FlexClkHelper.Si5335LoopBandwidthOption lbw = (FlexClkHelper.Si5335LoopBandwidthOption)m_bws[i];
                            if (lbw == FlexClkHelper.Si5335LoopBandwidthOption.DefaultBw)
                            {
                                text.Append("#Using Si5335: PLL Default Loop Bandwidth:A(H):59B(H)=20 and a(h):59D(h)=ad\r\n");
                            }
                            else if (lbw == FlexClkHelper.Si5335LoopBandwidthOption.Bw475k)
                            {
                                text.Append("#Using Si5335: PLL Modified Loop Bandwidth with BW_SEL per 59B per AN400 BW_SEL:A(H):59B(H)=20 and a(h):59D(h)=ff\r\n");
                            }
                        }
                    }
                    text.Append(((FreqPlanComponents)m_plans[i]).ToRegMapFileString("#"));

                    drivers = (OutputDriverComponents[])m_drivers[i];
                    for (int j = 0; j < drivers.Length; j++)
                    {
                        text.Append("#OD" + j.ToString() + "\r\n" + drivers[j].ToRegMapFileString("#"));
                    }

                    text.Append("#Rdaddr, Data\r\n");
                    // Registers above address 145 are left out. Each line is the address
                    // right-aligned in three characters and the value as two uppercase hex digits,
                    // so address 6 with value 0x1A prints as "  6,1A".
                    for (int j = 0; j < map.Count; j++)
                    {
                        Int32 ad = map.Address(j);
                        if (ad <= 145)
                            text.Append(ad.ToString().PadLeft(3, ' ') + "," + map.GetRegister(ad).ToString("X2").PadLeft(2, '0') + "\r\n");
                    }
                    // END#: has no line break; the next profile's leading \r\n ends the line, and
                    // the last profile's marker stays unterminated.
                    text.Append("END#:");
                    // Two profiles count the mask down from 3; every other count steps it up.
                    if (m_plans.Count == 2)
                        profileMask--;
                    else
                        profileMask++;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            try
            {
                s = new MemoryStream(3500);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("New MemoryStream failed.  Out of memory? \r\n" + ex.Message + ex.StackTrace);
            }
            try
            {
                // ASCII encoding turns any non-ASCII character into '?'.
                temp = (new ASCIIEncoding()).GetBytes(text.ToString());
                s.Write(temp, 0, temp.Length);
                s.Flush();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (s != null)
                {
                    // MemoryStream.ToArray still works after Close, which the return at the end
                    // relies on.
                    s.Close();
                }
            }
            // The file receives the same text, written with StreamWriter's default encoding rather
            // than ASCII.
            if (sendToTextFile == true)
            {
                
                try
                {
                    sw = new StreamWriter(m_fileName);
                    sw.Write(text.ToString());
                    sw.Flush();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (sw != null)
                    {
                        sw.Close();
                    }
                }
            }
            return s.ToArray();
        }
    }
}
