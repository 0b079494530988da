/*
 * Models one supply group of outputs, whose mode either turns the group off or picks its supply
 * voltage. The group's name and output list come from the design's metadata through Number, and
 * the outputs themselves are looked up by name in the design's config. Changing the mode to or
 * from Off tells each output in the group that its mode may have changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using static Com.ValmeRix.Timing.Device.PyDesign.PyCBProEngine;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable, JsonDerivedClass]
    public class Si55xxOutputGroup : Si55xxNotifyPropertyChanged, IDesignCheck, IDefineConfig
    {
        public static string Mode_Key = nameof(Mode);
        [XmlIgnore]
        public Si55xxOutputGroupSupplyInfo Info => Design.Meta.Output_Groups().FirstOrDefault( ze => ze.Number == Number );
        public Si55xxOutputGroup() { }
        public Si55xxOutputGroup( Si55xxDesign design, Si55xxOutputGroupSupplyInfo group_info ) : base( design )
        {
            Number = group_info.Number;
            Mode = Si55xxOutputGroupModeID.Off;
        }

        public int Number { get; set; }
        /// <summary>
        /// Number is one-based and Index zero-based: group 2 has Index 1.
        /// </summary>
        public int Index => Number - 1;
        public string Name => Info.Name;

        public Si55xxOutputGroupModeID Mode
        {
            get => Get_Value<Si55xxOutputGroupModeID>();
            set
            {
                // The old mode is read before Set_Value so that a switch into or out of Off can be
                // detected. V1P80 to V2P50 sends nothing, while Off to V3P30 notifies every
                // output. Nothing is sent while the design is null, constructing or deserializing.
                var current_value = Mode;
                if (Set_Value(value))
                {
                    var design = Design;
                    if (!(design is null) && !design.Is_Constructing_Or_Deserializing)
                    {
                        var new_value = Mode;
                        if ((current_value == Si55xxOutputGroupModeID.Off) || (new_value == Si55xxOutputGroupModeID.Off))
                            foreach (var output_config in Outputs)
                                output_config.OnPropertyChanged(ClockConfig.Mode_Key);
                    }
                }
            }
        }

        public double Voltage
        {
            get
            {
                switch (Mode)
                {
                    case Si55xxOutputGroupModeID.Off:
                        // Off has no voltage, so NaN is returned; any mode other than the four
                        // listed throws.
                        return double.NaN;
                    case Si55xxOutputGroupModeID.V1P80:
                        return 1.80;
                    case Si55xxOutputGroupModeID.V2P50:
                        return 2.50;
                    case Si55xxOutputGroupModeID.V3P30:
                        return 3.30;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Picks the metadata group by position Index, whereas Info searches by Number.
        /// </summary>
        public string[] Output_Names => Design.Meta.Output_Groups()[Index].Outputs;
        public IEnumerable<Si55xxOutputConfig> Outputs => Output_Names.Select(ze => Design.Config.Outputs[ze]);

        public DesignCheckResult Check( bool ignore_incomplete_data_entry )
        {
            var result = new DesignCheckResult();
            return result;
        }

        public void Write( PyCBProDictionary vars )
        {
        }

        /// <summary>
        /// Lets the owner attach a design to a group made with the parameterless constructor, which
        /// passes no design.
        /// </summary>
        internal void Set_Design( Si55xxDesign design )
        {
            Design = design;
        }
    }
}
