/*
 * Gathers the types used to describe and report status. These cover whether a status is live or a
 * flag, its asserted state, the options for building a report, and helpers that convert between
 * these and raw values.
 */
using System;

namespace Com.ValmeRix.Timing.Device.IO
{
    public class StatusSnapshot
    {
        #region Constructors
        public StatusSnapshot()
        {
        }
        #endregion

        #region Enums

        public enum StatusType
        {
            Live,      // e.g. !COO
            Flag,      // e.g. LOL, LOS
        }

        public enum StatusValue
        {
            Asserted,
            DeAsserted,
            Unknown
        }

        #endregion

        #region Delegate Definitions
        public delegate bool GroupSnapshotTestDelegate(IStatusGroupSnapshot group_snapshot);
        #endregion

        #region Classes
        public class ReportOptions
        {
            #region Fields
            public GroupSnapshotTestDelegate Include_Group_Test;
            /// <summary>
            /// Every flag here defaults to true and Line_Length defaults to 78, so a new instance
            /// turns on each section; Include_Group_Test starts null.
            /// </summary>
            public bool Include_Section_Headers = true;
            public bool Include_Enable_Logic_In_Description = true;
            public bool Include_Enable_State = true;
            public int Line_Length = 78;
            public bool Include_Pattern_For_Multi_Bits_Settings = true;
            #endregion
        }
        #endregion


        // Convenience Functions
        public static StatusMap.SettingType To_Setting_Type(StatusType status_type) { return status_type == StatusType.Flag ? StatusMap.SettingType.FlagStatus : StatusMap.SettingType.LiveStatus; }
        /// <summary>
        /// A missing value stays null rather than becoming false. Any nonzero value, such as 4,
        /// gives true, and only 0 gives false.
        /// </summary>
        public static bool? To_Binary_Status_Value(ulong? value) {return value == null ? (bool?)null : (value == 0 ? false : true) ; }
    }
}
