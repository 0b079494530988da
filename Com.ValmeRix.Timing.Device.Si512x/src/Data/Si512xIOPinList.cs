/*
 * Holds the fixed set of I/O pins for a Si512x design, chosen by part when the list is built with
 * a design, and offers lookups by name, pad number and pin number. It relays each pin's property
 * changes as one list-level UO event. After loading, Post_Deserialize restores the design link
 * first on the list and then on every pin.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using AntiDebugging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si512x;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Si512x.IO;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    [Serializable()]
    public class Si512xIOPinList : ItemList<Si512xIOPin>
    {
        public Si512xIOPinList()
        {
        }

        public Si512xIOPinList( Si512xDesign design )
        {
            this.Design = design;

            Init();
        }

        /// <summary>
        /// Si5121 and Si5123 get three pins, and Si5120 and Si5122 get two. Any other part leaves
        /// the list empty. Design must already be set, since its Part_ID is read.
        /// </summary>
        private void Init()
        {
            switch( Design.Part_ID )
            {
                case PartID.Si5121:
                case PartID.Si5123:
                {
                    Init_CKIN1_CKOUT1_XA_XB();
                    break;
                }

                case PartID.Si5120:
                case PartID.Si5122:
                {
                    Init_CKOUT2_VCO();
                    break;
                }
            }
        }

        public Si512xDesign Design { get; set; }

        [NonSerialized]
        private EventHandler<A.CAL> Pin_Property_Changed;
        /// <summary>
        /// Not serialized, so a loaded list starts unsubscribed, and the first UO handler added
        /// afterwards hooks the loaded pins.
        /// </summary>
        [NonSerialized]
        private bool Pins_Subscribed;

        /// <summary>
        /// Raised when a property of one of the pins changes, with the pin and the property's name (the pin panels
        /// follow the other pins' modes by it). The pins are subscribed when the first handler is added: a
        /// design's pins are fixed by its part.
        /// </summary>
        public event EventHandler<A.CAL> UO
        {
            add
            {
                // Pins are hooked only once. Removing every handler later leaves them hooked, and
                // pins added after the first subscription are never hooked.
                if (!Pins_Subscribed)
                {
                    Pins_Subscribed = true;
                    foreach (Si512xIOPin pin in this)
                    {
                        pin.PropertyChanged += Pin_PropertyChanged;
                    }
                }
                Pin_Property_Changed += value;
            }
            remove { Pin_Property_Changed -= value; }
        }

        private void Pin_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // null test and the call cannot cause a null reference. The list is the sender, and
            // the pin goes into A.CAL with the property name.
            EventHandler<A.CAL> handler = Pin_Property_Changed;
            if (handler != null)
            {
                handler(this, new A.CAL(sender, e.PropertyName));
            }
        }

        public Si512xIOPin this[string pin_name]
        {
            get
            {
                // Returns the first pin with that exact, case-sensitive name, or null when none
                // matches.
                return this.FirstOrDefault(n => n.Name == pin_name);
            }
        }

        public Si512xIOPin Find_By_Pad_Number(int pad_number)
        {
            return this.FirstOrDefault(n => n.Pad_Number == pad_number);
        }

        public Si512xIOPin Find_By_Pin_Number(uint pin_number)
        {
            // Casts to int and uses the int overload.
            return Find_By_Pin_Number((int)pin_number);
        }

        public Si512xIOPin Find_By_Pin_Number(int pin_number)
        {
            return this.FirstOrDefault(n => n.Pin_Number == pin_number);
        }

        /// <summary>
        /// Sets the list's Design first, then passes it to each pin, whose Post_Deserialize
        /// rebuilds Meta from it.
        /// </summary>
        public void Post_Deserialize(Si512xDesign design)
        {
            this.Design = design;

            foreach (Si512xIOPin pin in this)
            {
                pin.Post_Deserialize(this.Design);
            }
        }

        private void Init_CKIN1_CKOUT1_XA_XB()
        {
            // Pad numbers select the Meta rules in Si512xIOPin: CKIN1 on pad 9, CKOUT1 on pad 2,
            // and RESULT on pad 3, which is output-only.
            this.Add(new Si512xIOPin(Design, "CKIN1", 4, 9));
            this.Add(new Si512xIOPin(Design, "CKOUT1", 6, 2));
            this.Add(new Si512xIOPin(Design, "RESULT", 7, 3));
        }

        private void Init_CKOUT2_VCO()
        {
            // Differs from the three-pin layout in that CKOUT1 sits at pin 5 instead of 6 and
            // there is no pad-3 pin.
            this.Add(new Si512xIOPin(Design, "CKIN1", 4, 9));
            this.Add(new Si512xIOPin(Design, "CKOUT1", 5, 2));
        }
    }
}
