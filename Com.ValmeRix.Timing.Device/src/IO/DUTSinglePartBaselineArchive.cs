/*
 * DUTBaseline holds one version's settings and can only update IDs it already has.
 * DUTSinglePartBaselineArchive keeps settings per version for one target. Its Modified_Settings
 * finds the settings whose value changes within a version range, optionally limited to one NVM
 * type.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.Device.Misc;


namespace Com.ValmeRix.Timing.Device.IO
{
    public class DUTBaseline : ICloneable
    {
        public int Version;
        public DUTSettingsDictionary Settings;

        public DUTBaseline()
            : base()
        {
        }
        
        public bool Has_Setting(string setting_id)
        {
            // A baseline with no Settings reports every ID as absent, so Update throws for it.
            if (Settings != null)
            {
                return Settings.ContainsKey(setting_id);
            }
            return false;
        }

        /// <summary>
        /// Never adds new IDs; an unknown ID throws instead of being inserted.
        /// </summary>
        public void Update(string setting_id, ulong value) 
        {
            if (false == Has_Setting(setting_id))
            {
                throw new AGLException(LN.ZZ(17574), setting_id);
            }

            Settings[setting_id] = value;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
        public DUTBaseline Clone()
        {
            // Settings must be non-null, because Settings.Clone() is called on it directly.
            return new DUTBaseline() { Version = this.Version, Settings = this.Settings.Clone() };
        }
    }

    /// <summary>
    /// This is a single part baseline, but additional parts can be added when the same register map is used by several parts. 
    /// </summary>
    [Serializable]
    public class DUTSinglePartBaselineArchive : ExportData<DUTSinglePartBaselineArchive>
    {
        public DUTSinglePartBaselineArchive()
        {
        }

        [Serializable]
        public class VersionDictionary : ZGL<int, DUTSettingsDictionary>
        {
            public VersionDictionary() : base() { }
        }

        public VersionDictionary Baselines { get; set; }

      

        [XmlArrayItem("Version")]
        public int[] Versions {get;set;}

        /// <summary>
        /// The target this baseline is for.
        /// </summary>
        public BaselineTarget Target { get; set; }

        protected override bool Auto_Serialize_Exported_Types { get { return true; } }

        public IEnumerable<string> Setting_IDs
        { 
            get
            {
                // Takes the IDs from the last version in enumeration order; an empty Baselines
                // makes Last throw.
                return Baselines.Last().Value.Keys;
            }
        }
        
        public ulong Value(int version, string setting_id)
        {
            if (false == Baselines.ContainsKey(version))
            {
                throw new AGLException(LN.ZZ(17511), version);
            }

            return Baselines[version][setting_id];
            
        }

        public List<string> Modified_Settings(int min_version, int max_version)
        {
            // Passes a null register map, which is fine only because NVMType.None stops the
            // reg_map lookup through the || short-circuit.
            return Modified_Settings(null, NVMType.None, min_version, max_version);
        }

        /// <summary>
        /// When max_version is omitted, Versions.Last() is used. Versions missing from Baselines in
        /// the range are skipped. Each version is compared with the first value found, and the
        /// first difference adds the ID once and stops. Example: versions 1, 3, 4 with values 5, 5,
        /// 6 and range 1 to 4. Version 1 records 5, version 2 is skipped, version 3 matches, and
        /// version 4 differs, so the ID is added.
        /// </summary>
        public List<string> Modified_Settings(IDUTRegisterMap reg_map, NVMType nvm_type_to_filter, int min_version, int? max_version = null)
        {
            List<string> res = new List<string>();

            if (max_version == null)
            {
                max_version = Versions.Last();
            }

            foreach (string setting_id in this.Setting_IDs)
            {
                if( ( nvm_type_to_filter == NVMType.None)  ||  ( reg_map[setting_id].NVM_Type == nvm_type_to_filter))
                {
                    ulong? previous_value = null;


                    for (int v = min_version; v <= max_version; v++)
                    {
                        if (Baselines.ContainsKey(v))
                        {
                            ulong current_value = Value(v, setting_id);
                            if (previous_value == null)
                            {
                                previous_value = current_value;
                            }
                            else if (current_value != previous_value)
                            {
                                res.Add(setting_id);
                                break;
                            }
                        }
                    }
                }
            }

            return res;


        }

    }
}
