/*
 * Builds the fixed table of part families keyed by PartFamilyID, which TimingDeviceGlobals' static
 * constructor creates once. Each family goes through the private Add, which rejects a second entry
 * with the same ID, so the table holds at most one family per ID.
 */
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc
{
    public class PartFamilyDictionary : ZDictionary<PartFamilyID, PartFamily>
    //==============================================================================
    {
        /// <summary>
        /// Labels are copied from the TimingDeviceGlobals fields as they stand when this runs, so
        /// assigning those fields later does not change the stored labels.
        /// </summary>
        internal PartFamilyDictionary()
        {
            this.Add(new PartFamily()
            {
                ID = PartFamilyID.Si538x_4x,
                Num_Address_Bytes = 2,
                Label = TimingDeviceGlobals.Si538x_Family_Label,
                LabAPI_Supported = true,
            });
            this.Add(new PartFamily()
            {
                ID = PartFamilyID.SiMock1,
                Num_Address_Bytes = 2,
                Label = TimingDeviceGlobals.Mock1_Family_Label,
                LabAPI_Supported = false,
            });
            this.Add(new PartFamily()
            {
                ID = PartFamilyID.SiMock2,
                Num_Address_Bytes = 2,
                Label = TimingDeviceGlobals.Mock2_Family_Label,
                LabAPI_Supported = false,
            });
            this.Add(new PartFamily()
            {
                ID = PartFamilyID.Si512xx,
                Num_Address_Bytes = 2,
                Label = TimingDeviceGlobals.Si5128x_Family_Label,
                LabAPI_Supported = true,
            });
            this.Add(new PartFamily()
            {
                ID = PartFamilyID.Si535x,
                Num_Address_Bytes = 2,
                Label = TimingDeviceGlobals.Si535x_Family_Label,
                LabAPI_Supported = true,
            });
            this.Add(new PartFamily()
            {
                ID = PartFamilyID.Si5302,
                Num_Address_Bytes = 2,
                Label = TimingDeviceGlobals.Si5302_Family_Label,
                LabAPI_Supported = false,
            });
            this.Add(new PartFamily()
            {
                ID = PartFamilyID.Si5332,
                Num_Address_Bytes = 2,
                Label = TimingDeviceGlobals.Si5332_Family_Label,
                LabAPI_Supported = true,
            });
            this.Add(new PartFamily()
            {
                ID = PartFamilyID.Si52200,
                Num_Address_Bytes = 2,
                Label = TimingDeviceGlobals.Si52200_Family_Label,
                LabAPI_Supported = false,
            });
            this.Add(new PartFamily()
            {
                ID = PartFamilyID.Si533x,
                Num_Address_Bytes = 2,
                Label = TimingDeviceGlobals.Si533x_Family_Label,
                LabAPI_Supported = true,
            });
            // This is the one family here given 3 address bytes; every other family that sets a
            // count uses 2.
            this.Add(new PartFamily()
            {
                ID = PartFamilyID.Si55xx,
                Num_Address_Bytes = 3,
                Label = TimingDeviceGlobals.Si55xx_Family_Label,
                LabAPI_Supported = true,
            });
            // Num_Address_Bytes is not set, so this family keeps the int default of 0, and its
            // parts report 0 from Part.Num_Address_Bytes unless they override it.
            this.Add(new PartFamily()
            {
                ID = PartFamilyID.PTPModule,
                Label = TimingDeviceGlobals.PTP_Module_Family_Label,
                LabAPI_Supported = true,
            });
        }

        //------------------------------------------------------------------
        void Add(PartFamily p)
        //------------------------------------------------------------------
        {
            // The check comes before the indexer write, which would otherwise replace the earlier
            // family; a repeated ID in the list above fails construction instead.
            if (this.ContainsKey(p.ID))
            {
                throw new ArgumentOOR1R1Exception($"There is a PartFamily with duplicate ID ({p.ID}) defined in the source code.", p.ID);
            }
            this[p.ID] = p;
        }
    }
}
