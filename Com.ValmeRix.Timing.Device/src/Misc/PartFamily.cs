/*
 * Holds one part family's ID, label, lab API flag and address byte count, and finds its parts in
 * the global part table.
 */
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Misc
{
    public class PartFamily
    {
        //====================================================
        #region Basic members

        public PartFamily()
        {
        }

        public PartFamilyID ID { get; set; }
        public string Label { get; set; }
        /// <summary>
        /// Recomputed on every read from TimingDeviceGlobals.Parts and ordered by ID text, so
        /// reading it may rebuild that table.
        /// </summary>
        public IEnumerable<Part> Parts => TimingDeviceGlobals.Parts.Values.Where(p => p.Family_ID == this.ID).OrderBy(p => p.ID.ToString());

        public override string ToString()
        {
            return this.ID.ToString() + " " + this.Label;
        }

        #endregion


        //====================================================
        public bool LabAPI_Supported { get; set; }

        #region For creating ClockBuilder files

        public int Num_Address_Bytes { get; internal set; }

        #endregion
    }
}
