/*
 * Describes an O divider in the Si5332 frequency plan. Like the N divider, both constructors set
 * its base name, here "O", and it has a flag to force it into use. Unlike the N divider, it holds
 * no spread-spectrum settings.
 */
using System;

using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan
{
    #region ==== ODivider ====

    [Serializable]
    [XmlType(Namespace = "http://www.valmerix.example/timing/Si5332")]
    public class ODivider : Si5332FreqPlanDivider
    {
        public ODivider()
        {
            this._Base_Name = "O";
        }

        public ODivider(Si5332Design design,
               int i) : base(design, i)
        {
            this._Base_Name = "O";
        }

        public bool Force_Used { get; set; }
    }

    #endregion
}
