/*
 * Represents one clock output of a Si512x IO pin for one frequency-select index. Its name, on/off
 * mode and allowed frequency ranges are read live from the pin and its design rather than stored.
 * Pin and FS_Index are excluded from XML, so an instance built by the parameterless constructor
 * must receive them through Post_Deserialize before any other member is read. Both the
 * two-argument constructor and Post_Deserialize subscribe a weak handler to the pin. That handler
 * re-raises one pin property change as a change on this clock.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Misc;
using AntiDebugging;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Helper;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using RangeDoubleList = A.FrequencyRangeList;
namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    public class Si512xIOPinClock : ClockConfig
    {
        public Si512xIOPinClock()
        {
        }
        public Si512xIOPinClock(Si512xIOPin pin, int fs_index)
        {
            Pin = pin;
            Pin.Add_PropertyChanged_Weak_Handler(OnPinPropertyChanged);
            FS_Index = fs_index;
        }
        /// <summary>
        /// With frequency select off, the name ignores FS_Index; with it on, pin number 2 and index
        /// 1 give "CKOUT2_FS1".
        /// </summary>
        public override string Name
        {
            get
            {
                if (!Design.Meta.Is_Freq_Select_Enabled)
                {
                    return "CLKOUT" + Pin.Pin_Number;
                }
                return "CKOUT" + Pin.Pin_Number + "_FS" + FS_Index;
            }
        }
        public override ClockConfigMode Mode
        {
            get
            {
                if (Pin.Pin_Mode != Si512xIOPinMode.Out_Clk && Pin.Pin_Mode != Si512xIOPinMode.Ref_Clk)
                {
                    return ClockConfigMode.Off;
                }
                return ClockConfigMode.On;
            }
        }
        /// <summary>
        /// Ref_Clk pins still report Mode On, but only Out_Clk pins accept a typed frequency.
        /// </summary>
        public override bool Is_Ready_For_Frequency_Entry
        {
            get
            {
                return Pin.Pin_Mode == Si512xIOPinMode.Out_Clk;
            }
        }
        public override IEnumerable<string> Frequency_Expression_Samples
        {
            get
            {
                return new Si512xPartFamilyService().Frequency_Expression_Samples(ClockType.Output);
            }
        }
        [XmlIgnore]
        public Si512xIOPin Pin
        {
            get;
            private set;
        }
        [XmlIgnore]
        public int FS_Index
        {
            get;
            private set;
        }
        public Si512xDesign Design
        {
            get
            {
                return Pin.Design;
            }
        }
        /// <summary>
        /// Pads 2 and 3 of the Si5338 part get a single 3 MHz to 170 MHz range in place of the
        /// part-wide output ranges.
        /// </summary>
        public override RangeDoubleList Frequency_Ranges()
        {
            if (Pin.Design.Part_ID == PartID.Si5338_E && (Pin.Pad_Number == 2 || Pin.Pad_Number == 3))
            {
                return new RangeDoubleList
                {
                    new HertzRangeDouble(3000000.0, 170000000.0)
                };
            }
            return Pin.Design.Part.Freq_Out_Ranges;
        }
        public void Post_Deserialize(Si512xIOPin pin, int fs_index)
        {
            Pin = pin;
            Pin.Add_PropertyChanged_Weak_Handler(OnPinPropertyChanged);
            FS_Index = fs_index;
        }
        private void OnPinPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == StringDecoder.GetString(14294))
            {
                OnPropertyChanged(StringDecoder.GetString(14311));
            }
        }
    }
}
