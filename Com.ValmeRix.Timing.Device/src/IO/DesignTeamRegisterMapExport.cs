/*
 * Serializable register map snapshot for one part, holding a description, the spreadsheet's
 * modification date and its settings, which can be searched by ID or turned into a settings
 * dictionary.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.IO
{
    [Serializable]
    public class DesignTeamRegisterMapExport : VersionedExportData<DesignTeamRegisterMapExport>
    {
        public PartID Part_ID { get; set; }
        public string Description { get; set; }

        public DateTime Date_XLS_Modified { get; set; }

        public List<DesignTeamRegisterMapSetting> Settings;

        public DesignTeamRegisterMapSetting Find_By_Name(string setting_name)
        {
            // Uses List.Find with an exact, case-sensitive ID match and returns null when no
            // setting matches.
            return Settings.Find(x => x.ID == setting_name);
        }
        public DUTSettingsDictionary To_Settings_Dictionary()
        {
            DUTSettingsDictionary retVal = new DUTSettingsDictionary();
            foreach (var set in Settings) {
                // Only Plan_Value is carried over for each ID.
                retVal[set.ID] = set.Plan_Value;
            }
            return retVal;
        }
    }
}
