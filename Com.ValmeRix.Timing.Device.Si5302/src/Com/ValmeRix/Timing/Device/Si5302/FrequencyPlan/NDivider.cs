using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5302.Data;

namespace Com.ValmeRix.Timing.Device.Si5302.FrequencyPlan
{
    /// <summary>
    /// An N divider: Fid = Fvco / N, shared by the outputs assigned to it.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.valmerix.com/timing/Si5302")]
    public class NDivider : OutputDivider<Si5302Design, Si5302ClockOutputConfig>
    {
        public NDivider() : base() { }

        public override string Base_Name
        {
            get { return "N"; }
        }

        /// <summary>
        /// Puts the outputs in index order and records their indexes for saving, once the solver
        /// is done with the divider.
        /// </summary>
        public void Trim()
        {
            Sort_Outputs();
        }

        /// <summary>
        /// After loading: the divider takes its slot index back, and its outputs are found again
        /// by the stored indexes.
        /// </summary>
        public void Post_Deserialize(int i, Si5302ClockOutputConfigList outputs)
        {
            Index = i;
            Outputs.Clear();
            if (Output_Indexes != null)
                foreach (var o in Output_Indexes)
                    Outputs.Add(outputs[o]);
        }
    }

    [Serializable]
    public class NDividerList : OutputDividerList<Si5302Design, Si5302ClockOutputConfig, NDivider>
    {
        public NDividerList() : base() { }

        public NDivider Find_By_Output_Name(string name)
        {
            return Non_Null().FirstOrDefault(n => n.Outputs.Any(o => o.Name == name));
        }
    }
}
