/*
 * Builds and keeps the set of pin configurations for an Si533x design. On construction it creates
 * one Si533xPinConfig per entry in Si533xGlobals.Pin_Info for the design's part, then sets default
 * control functions for Si5338 and Si5332. After XML loading, Post_Deserialize reattaches the
 * design and each pin's allowed functions by matching pin indexes against the same library. Write
 * pushes every pin to a Si533xEasyDUT one call at a time, in list order.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    using System.Xml.Serialization;

    public class Si533xPinConfigList : CollectionBase<Si533xPinConfig>
    {
        private Si533xDesign _design;

        public Si533xPinConfigList()
        {
        }

        /// <summary>
        /// Design must be set before either init step, because both read Design.Part_ID. The list
        /// must be filled before defaults are applied, since the defaults look pins up by Index.
        /// </summary>
        public Si533xPinConfigList(Si533xDesign design, Si533xMiscConfig misc_config)
        {
            Design = design;
            Init_Pin_Config_List();
            Init_Pin_Function_Defaults();
        }

        [XmlIgnore]
        public Si533xDesign Design
        {
            get
            {
                return _design;
            }
            private set
            {
                _design = value;
            }
        }

        public void Write(Si533xEasyDUT edut)
        {
            foreach (var pin in Items)
            {
                edut.Set_Pin_Configuration(pin);
            }
        }

        /// <summary>
        /// Pins are matched by Index against the library entries. An item whose index has no
        /// library entry is left unchanged.
        /// </summary>
        public void Post_Deserialize(Si533xDesign design, Si533xMiscConfig misc)
        {
            Design = design;
            var pin_library = Si533xGlobals.Pin_Info[Design.Part_ID];
            foreach (var item in Items)
            {
                var pin_info = pin_library.FirstOrDefault(w => w.Index == item.Index);
                if (pin_info != null)
                {
                    item.Post_Deserialize(design, misc, pin_info.Functions);
                }
            }
        }

        /// <summary>
        /// Pins 3 and 4 become CLKIN and FDBK only when both are present. Si5332 also sets pin 12
        /// to GND; other parts keep the functions they were created with.
        /// </summary>
        private void Init_Pin_Function_Defaults()
        {
            if (Design.Part_ID == PartID.Si5338)
            {
                Si533xPinConfig clkin = Items.FirstOrDefault(w => w.Index == 3);
                Si533xPinConfig fdbk = Items.FirstOrDefault(w => w.Index == 4);
                if (clkin != null && fdbk != null)
                {
                    clkin.Control_Function = Si533xPinControlledFunction.CLKIN;
                    fdbk.Control_Function = Si533xPinControlledFunction.FDBK;
                }
            }
            else if (Design.Part_ID == PartID.Si5332)
            {
                Si533xPinConfig clkin = Items.FirstOrDefault(w => w.Index == 3);
                Si533xPinConfig fdbk = Items.FirstOrDefault(w => w.Index == 4);
                Si533xPinConfig termination = Items.FirstOrDefault(w => w.Index == 12);
                if (clkin != null && fdbk != null)
                {
                    clkin.Control_Function = Si533xPinControlledFunction.CLKIN;
                    fdbk.Control_Function = Si533xPinControlledFunction.FDBK;
                    termination.Control_Function = Si533xPinControlledFunction.GND;
                }
            }
        }

        /// <summary>
        /// The order of pins in the list follows the order of the library entries for the part.
        /// </summary>
        private void Init_Pin_Config_List()
        {
            foreach (var pin_lib in Si533xGlobals.Pin_Info[Design.Part_ID])
            {
                var pin = new Si533xPinConfig(Design, pin_lib.Index, pin_lib.Functions);
                Add(pin);
            }
        }
    }
}
