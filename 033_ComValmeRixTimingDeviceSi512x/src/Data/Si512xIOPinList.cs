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
    /// <summary>
    /// The pins of one design, created according to the design's part.
    /// </summary>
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

        private void Init()
        {
            // An unlisted part ID gives an empty list.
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

        public Si512xIOPin this[string pin_name]
        {
            get
            {
                // Returns null when no pin has that name; the first match wins if names are
                // duplicated.
                return this.FirstOrDefault(n => n.Name == pin_name);
            }
        }

        public Si512xIOPin Find_By_Pad_Number(int pad_number)
        {
            return this.FirstOrDefault(n => n.Pad_Number == pad_number);
        }

        public Si512xIOPin Find_By_Pin_Number(uint pin_number)
        {
            return Find_By_Pin_Number((int)pin_number);
        }

        public Si512xIOPin Find_By_Pin_Number(int pin_number)
        {
            return this.FirstOrDefault(n => n.Pin_Number == pin_number);
        }

        /// <summary>
        /// Must run after XML load so that each pin regains Design, Meta and its clock
        /// back-references.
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
            // The arguments are name, package pin and pad; pad numbers select pull and Meta
            // behaviour in Si512xIOPin.
            this.Add(new Si512xIOPin(Design, "CKIN1", 4, 9));
            this.Add(new Si512xIOPin(Design, "CKOUT1", 6, 2));
            this.Add(new Si512xIOPin(Design, "RESULT", 7, 3));
        }

        private void Init_CKOUT2_VCO()
        {
            this.Add(new Si512xIOPin(Design, "CKIN1", 4, 9));
            this.Add(new Si512xIOPin(Design, "CKOUT1", 5, 2));
        }
    }
}
