/*
 * Holds one spread spectrum profile: modulation, frequency modulation, spreading, a direction and
 * an enabled flag, plus a back-reference to its owning config. Enabled follows Direction, because
 * each Direction assignment sets Enabled true for any direction other than None.
 * Frequency_Modulation is reset from the global setting at construction and after deserialization,
 * so a stored value does not survive a reload.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum
{
    [Serializable]
    public class Si5332SpreadSpectrumProfile: Si5332NotifyPropertyChanged
    {
        #region Members
        public static string Modulation_Key = "Modulation";
        public static string Frequency_Modulation_Key = "Frequency_Modulation";
        public static string Enabled_Key = "Enabled";
        public static string Direction_Key = "Direction";
        public static string Default_Value_Key = "Default_Value";
        #endregion

        #region Properties

        public double Modulation
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double Frequency_Modulation
        {
            get { return Get<double>(); }
            set { Set(value, null); }
        }

        /// <summary>
        /// The spreading in tenths that the spread spectrum panes edit.
        /// </summary>
        public int Spreading_Tenths
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public bool Enabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public Si5332SpreadSpectrumDirection Direction
        {
            get { return Get<Si5332SpreadSpectrumDirection>(); }
            set { Set(value); On_Direction_Changed(); }
        }

        /// <summary>
        /// Not serialized; Post_Deserealize restores it from the owning config.
        /// </summary>
        [XmlIgnore]
        public Si5332SpreadSpectrumConfig Config { get; set; }

        #endregion

        #region Read Only Properties
        public bool Is_Valid
        {
            get
            {
                // A disabled profile is always valid; an enabled one needs Modulation above 0.0
                // and a direction other than None, so Modulation 0.5 with a set direction passes
                // and 0.0 fails.
                if (Enabled)
                {
                    return Modulation > 0.0d && Direction != Si5332SpreadSpectrumDirection.None;
                }
                    
                return true;
            }
        }

        public bool Default_Enabled
        {
            get { return Get<bool>(); }
            set { Set(value, null); }
        }
        #endregion

        #region CTORs
        public Si5332SpreadSpectrumProfile()
        {

        }
        public Si5332SpreadSpectrumProfile(Si5332Design design, Si5332SpreadSpectrumConfig config)
        {
            Enabled = false;
            Design = design;
            Config = config;
            Modulation = 0.5;
            Default_Enabled = false;
            Frequency_Modulation = Si5332Globals.Spread_Spectrum_Frequency_Modulation.ConvertToDouble;
        }
        #endregion

        /// <summary>
        /// Setting Direction to None last also clears Enabled through On_Direction_Changed.
        /// </summary>
        public void Reset_Profile()
        {
            Modulation = 0.5;
            Default_Enabled = false;
            Direction = Si5332SpreadSpectrumDirection.None;
        }

        public void Post_Deserealize(Si5332Design design, Si5332SpreadSpectrumConfig config)
        {
            Design = design;
            Config = config;
            Frequency_Modulation = Si5332Globals.Spread_Spectrum_Frequency_Modulation.ConvertToDouble;
        }

        private void On_Direction_Changed()
        {
            Enabled = Direction != Si5332SpreadSpectrumDirection.None;
        }
    }
}
