/*
 * Writes a saved project file, or an already loaded design, to the DUT given at construction.
 * Every write targets the EVB with no write validation. EmbeddedDUTDriverOptions bundles a part ID
 * with USB, I2C bus and address details.
 */
using Com.ValmeRix.Timing.USBXp;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;



namespace Com.ValmeRix.Timing.Device.IO
{
    public class EmbeddedDUTDriverOptions
    {
        public PartID Part_ID;
        public USBXpressDevice USB;
        public IMultiBusI2CDriver I2C_Driver;
        public byte DUT_Bus;
        public byte DUT_I2C_Address;
    }

    public class EmbeddedDUTDriver : IEmbeddedDUTDriver
    {
        public IDUT DUT { get; private set; }

        public EmbeddedDUTDriver(IDUT dut) 
        {
            this.DUT = dut;
        }

        /// <summary>
        /// Restores the design from the file and then hands it to Write_Design, so overriding
        /// Write_Design changes both entry points.
        /// </summary>
        public virtual void Write_Project(string project_file)
        {
            ISingleDeviceDesign design = TimingUtils.Restore_Design(project_file);
            Write_Design(design);
        }

        public virtual void Write_Design(ISingleDeviceDesign design)
        {
            design.Write(this.DUT, DeviceTarget.EVB, DUTWriteValidationMode.None);
        }


    }
}
