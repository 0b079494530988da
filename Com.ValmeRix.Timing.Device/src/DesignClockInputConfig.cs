/*
 * Configuration of one clock input within a design. It always reports the Input clock type. It
 * takes its allowed frequency ranges from a clone of the part's input ranges when a design and
 * part are attached. After deserialization it reloads its name from the part's input at its index.
 */
using FrequencyRangeList = A.FrequencyRangeList;
using System;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device
{
    [Serializable]
    [SD]
    public abstract class DesignClockInputConfig<TDesign> : DesignClockIndexedConfig<TDesign>, IDesignClockInputConfig where TDesign : class, ISingleDeviceDesign
    {
        public DesignClockInputConfig() : this(null, 0, null) { }

        public DesignClockInputConfig(TDesign design, int index, string name) : base(design, index)
        {
            this.Name = name;
        }

        public override ClockType Type
        {
            get
            {
                return ClockType.Input;
            }
        }

        public override FrequencyRangeList Frequency_Ranges()
        {
            if ((Design != null) && (Design.Part != null))
            {
                return Design.Part.Freq_In_Ranges.Clone();
            }

            return base.Frequency_Ranges();
        }

        protected internal override void Post_Deserialize(TDesign design, int index)
        {
            base.Post_Deserialize(design, index);

            // Requires Design, Design.Part and an input at index. It runs after the base
            // post-deserialize step.
            this.Name = Design.Part.Inputs[index].Name;
        }
    }
}
