/*
 * Keeps a full settings snapshot for each numbered version and each baseline target, and reports
 * which settings change between versions. Baselines maps a version to a PartDictionary, and that
 * maps a target to its settings. Versions and Targets set the order in which Difference_Report and
 * Latest_Baseline walk the data, so they must match the keys of Baselines. Setting_IDs takes its
 * list from a single version and target and assumes every other snapshot holds the same IDs.
 * Difference_Report finds the changed settings for each target, then passes each group to
 * Add_to_Difference_Report for sorted output.
 */
using A;
using MStringBuilder = Com.ValmeRix.Timing.Device.Misc.LineStringBuilder;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;



using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

using DiffPlex;
using DiffPlex.DiffBuilder;
using DiffPlex.DiffBuilder.Model;


namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// We only store the whole state of the register so that GUI work is easier.
    /// </summary>
    [Serializable]
    public class DUTMultiPartBaselineArchive : ExportData<DUTMultiPartBaselineArchive>
    {
        /// <summary>The archive's file name in the baseline source folder (the version files there are named "v&lt;n&gt;.*").</summary>
        public const string SOURCE_FILE_NAME_DEFAULT = "DUTMultiPartBaselineArchive.xml";

        public DUTMultiPartBaselineArchive()
        {
        }

        [Serializable]
        public class PartDictionary : ZGL<BaselineTarget, DUTSettingsDictionary>
        {
            public PartDictionary() : base() { }

            /// <summary>The target's settings, or null where this version has none for it.</summary>
            public DUTSettingsDictionary Get_From_Target(BaselineTarget target)
            {
                DUTSettingsDictionary settings;
                // Absence gives null rather than an exception, so callers must check the result.
                return TryGetValue(target, out settings) ? settings : null;
            }
        }

        [Serializable]
        public class VersionDictionary : ZGL<int, PartDictionary>
        {
            public VersionDictionary(): base(){}
        }


        /// <summary>
        /// Keyed by version number; each value holds one settings dictionary per target.
        /// </summary>
        public VersionDictionary Baselines { get; set; }


        [XmlArrayItem("Targets")]
        public BaselineTarget[] Targets {get;set;}

        [XmlArrayItem("Version")]
        public int[] Versions { get; set; }

        protected override bool Auto_Serialize_Exported_Types{get	{return true;	}    }

        public IEnumerable<string> Setting_IDs
        {
            get
            {
                // Takes the IDs from the first target of the last version in enumeration order.
                // The LINQ Last and First calls throw InvalidOperationException when Baselines or
                // that version's target dictionary is empty.
                return Baselines.Last().Value.First().Value.Keys;
            }
        }

        public ulong Value(int version, BaselineTarget target, string setting_id)
        {
            // Only the version is checked here; target and setting_id are indexed directly with no
            // presence check.
            if (false == Baselines.ContainsKey(version))
            {
                throw new AGLException(LN.ZZ(17511), version);
            }

            return Baselines[version][target][setting_id];

        }

        public DUTBaseline Latest_Baseline(BaselineTarget target)
        {
            // Guards only Baselines; Versions is read below without a check and must be non-empty.
            if ((Baselines == null) || (Baselines.Count == 0))
            {
                throw new Exception(LN.ZZ(17623));
            }

            // The latest version is the last element of Versions, not the largest key in
            // Baselines, so Versions must be kept in ascending order for this to mean newest.
            int latest = Versions.Last();

            DUTBaseline latest_baseline = new DUTBaseline() { Version = latest, Settings = Baselines[latest][target] };

            return latest_baseline;

        }

        /// <summary>
        /// Versions below lowest_version are ignored. Example: versions 1, 2, 3 with lowest_version
        /// 2, and setting X valued 5, 5, 7 for target A. Version 1 is skipped, version 2 records 5,
        /// and version 3 differs, so X is listed under A and in the overall list.
        /// </summary>
        public string Difference_Report(IDUTRegisterMap reg_map, int lowest_version, NVMType filter_by_nvm_type)
        {
            MStringBuilder res = new MStringBuilder();
            // Shared across all targets, so the final section lists every setting that changed for
            // at least one target.
            ZGL<string, bool> locked = new ZGL<string, bool>();

            foreach (BaselineTarget target in Targets)
            {
                ZGL<string, bool> modified_settings = new ZGL<string, bool>();

                // Holds the first value seen in the included range, and each later version is
                // compared with that value. Values 5, 7, 5 therefore mark the setting as modified.
                ZGL<string, ulong> setting_values = new ZGL<string, ulong>();

                foreach (int version in Versions)
                {
                    if (version < lowest_version)
                    {
                        continue;
                    }
                    foreach (string setting_id in Setting_IDs)
                    {
                        string id = setting_id;
                        // NVMType.None means no filter; any other value requires reg_map to know
                        // every ID, because each one is looked up.
                        if (filter_by_nvm_type != NVMType.None)
                        {
                            if (reg_map[id].NVM_Type != filter_by_nvm_type)
                            {
                                continue;
                            }
                        }

                        ulong value = Value(version, target, id);

                        if (false == setting_values.ContainsKey(id))
                        {
                            setting_values[id] = value;
                        }
                        else if (setting_values[id] != value)
                        {
                            modified_settings[id] = true;
                            locked[id] = true;
                        }
                    }
                }

                // Each target's section is a heading, its sorted changed settings, then a blank
                // line; a target with no changes still gets its heading.
                res.Add(LN.ZZ(17664), target);
                Add_to_Difference_Report(res, reg_map, modified_settings.Keys, filter_by_nvm_type);
                res.Add();
            }

            // The closing section lists the combined set collected in locked.
            res.Add(LN.ZZ(17671));

            Add_to_Difference_Report(res, reg_map, locked.Keys, filter_by_nvm_type);

            return res.ToString();
        }

        /// <summary>
        /// Sorts the IDs with the default string comparer. The NVM type is printed only when no
        /// filter was applied, because a filter already means every listed setting shares that
        /// type. A lock marker is added when the register map flags the setting as locked.
        /// </summary>
        private static void Add_to_Difference_Report(MStringBuilder res, IDUTRegisterMap reg_map, IEnumerable<string> sorted_setting_list, NVMType filter_by_nvm_type)
        {
            foreach (string setting_id in sorted_setting_list.OrderBy(x => x))
            {
                IRegmapSetting setting = reg_map[setting_id];

                res.Add(LN.ZZ(17700), setting_id);

                if (filter_by_nvm_type == NVMType.None)
                {
                    res.Add(LN.ZZ(17711), setting.NVM_Type);
                }
                if (setting.Is_Locked)
                {
                    res.Add(LN.ZZ(17722));
                }

                res.Add();
            }
        }

       
    }

    public static class DUTBaselineArchiveExtensions
    {
        /// <summary>
        /// Writes a baseline archive where DUTBaselineUtil puts it, as the plain (unencrypted) XML that the
        /// designs' baseline readers (XmlFileSerializer) load.
        /// </summary>
        public static void XLS_Save<T>(this ExportData<T> archive, string file_path) where T : XmlSerializableClass
        {
            archive.Save(file_path, false);
        }
    }
}
