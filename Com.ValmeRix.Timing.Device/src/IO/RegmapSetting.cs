using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// Provides programmatic access to a group of one or more DUT registers.
    /// </summary>
    [Serializable]
    public abstract class RegmapSetting<TRegmapRegister> : IRegmapSetting where TRegmapRegister : IRegmapRegister
    {
        protected RegmapSetting()
        {
        }

        [XmlElement( "Register")]
        public List<TRegmapRegister> Registers { get; set; }

        /// <summary>
        /// The interface view casts each element lazily, so it reflects later changes to Registers
        /// rather than a snapshot.
        /// </summary>
        IEnumerable<IRegmapRegister> IRegmapSetting.Registers => Registers.Cast<IRegmapRegister>();

        /// <summary>
        /// Taken from the first register only; throws if Registers is empty, as do Start_Addr and
        /// Location_Label.
        /// </summary>
        public NVMType NVM_Type => Registers[0].NVM_Type;

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        /// <summary>
        /// The number of bits in which this value is stored in the DUT
        /// </summary>
        [XmlAttribute]
        public int Num_Bits { get; set; }

        /// <summary>
        /// Derived from Num_Bits, so it changes whenever Num_Bits is set.
        /// </summary>
        [XmlIgnore]
        public ulong Max_Value => NumberUtils.Max_Unsigned_Value( Num_Bits );

        [XmlAttribute]
        public bool Is_Hidden { get; set; }

        [XmlAttribute]
        public bool Is_Read_Only { get; set; }

        [XmlAttribute]
        public virtual bool Is_Locked { get; set; }

        /// <summary>
        /// Read-only outranks self-clearing, which outranks locked. With the default argument a
        /// locked setting reads "Read-Only"; passing false lets it show as "Calibration-Only
        /// (write-only)" instead.
        /// </summary>
        public string Type_Label( bool treat_locked_as_read_only = true )
        {
            return ( Is_Read_Only || ( Is_Locked && treat_locked_as_read_only ) ) ? "Read-Only" :
                   ( Is_Self_Clearing )                                           ? "Event (self-clearing)" :
                   ( Is_Locked )                                                  ? "Calibration-Only (write-only)" :
                   "Read-Write";
        }

        /// <summary>
        /// Part-specific overrides can vary the label by part; the base ignores part_id.
        /// </summary>
        public virtual  string NVM_Type_Label( PartID part_id ) => NVM_Type_Label();
        public virtual  string NVM_Type_Label() => NVM_Type != NVMType.None ? "Backed by NVM" : "No NVM";

        public virtual  string Location_Label() => Location_Label( 2 );

        /// <summary>
        /// Bits are shown high-to-low from the first register's start bit, e.g. start bit 2 with 4
        /// bits gives "[5-2]"; a single bit gives "[2]".
        /// </summary>
        public string Location_Label( int num_address_bytes )
        {
            var addr = TimingUtils.Format_Address( num_address_bytes, Start_Addr );
            var bit  = Registers[0].Start_Bit;

            if( Num_Bits == 1 )
                addr += $" [{bit}]";
            else
                addr += $" [{bit + Num_Bits - 1}-{bit}]";

            return addr;
        }

        /// <summary>
        /// True only when all of the registers that back this value are stored in non-volatile memory
        /// </summary>
        public virtual bool Is_NVM_Backed => Registers.Count > 0 && Registers.All( ( r ) => r.NVM_Type != NVMType.None );

        /// <summary>
        /// The default value for this setting.
        /// </summary>
        [XmlAttribute]
        public ulong Default_Value { get; set; }

        /// <summary>
        /// True when the hardware clears these bits automatically after any 1s are written to them.
        /// </summary>
        [XmlAttribute]
        public bool Is_Self_Clearing { get; set; }

        /// <summary>
        /// A list of the options that map between values and their text descriptions.
        /// </summary>
        [XmlArrayItem(ElementName = "Option")]
        public List<RegmapSettingOption> Options { get; set; }

        /// <summary>
        /// The start address of this setting in the DUT's regmap
        /// </summary>
        [XmlIgnore]
        public uint Start_Addr => Registers[0].Addr;

        /// <summary>
        /// The end address of this setting in the DUT's regmap
        /// </summary>
        [XmlIgnore]
        public uint End_Addr => Registers.Last().Addr;

        /// <summary>
        /// The byte count for this setting
        /// </summary>
        public int Num_Bytes => ( int )( End_Addr - Start_Addr ) + 1;

        /// <summary>
        /// Inclusive on both ends, so a one-register setting matches exactly its own address.
        /// </summary>
        public bool On_Addr( uint address )
        {
            return ( Start_Addr <= address ) && ( address <= End_Addr );
        }

        public override string ToString() => Name;
    }

    [Serializable]
    public class RegmapSettingOption
    {
        public RegmapSettingOption()
        {
        }

        public string  Description { get; set; }
        public uint   Value       { get; set; }
    }
}
