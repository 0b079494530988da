/*
 * Describes one element of a PTPTelecomProfilePortSettingsList as a property-grid row, addressed
 * by its index. The row is named "#" plus the index, while its display name and description number
 * ports from 1. Reads and writes go straight to the list at that index, whatever component the
 * grid passes in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public class PTPTelecomProfilePortSettingsListPropertyDescriptor : PropertyDescriptor
    {
        private PTPTelecomProfilePortSettingsList List;

        private int idx = -1;

        /// <summary>
        /// For index 0, the name is "#0" and the display name is "Port 1".
        /// </summary>
        public PTPTelecomProfilePortSettingsListPropertyDescriptor(PTPTelecomProfilePortSettingsList list, int idx) : base("#" + idx.ToString(), null)
        {
            List = list;
            this.idx = idx;
        }

        /// <summary>
        /// Converts the zero-based index into the one-based port number.
        /// </summary>
        public int Pin_ID { get { return idx + 1; } }

        public override Type ComponentType
        {
            get { return List.GetType(); }
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override Type PropertyType
        {
            get { return List.GetType(); }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }
        /// <summary>
        /// The component argument is ignored; the value always comes from the list captured at
        /// construction, so it is valid only while that list still has this index.
        /// </summary>
        public override object GetValue(object component)
        {
            return List[idx];
        }
        public override void ResetValue(object component)
        {

        }
        public override string DisplayName
        {
            get
            {
                return "Port " + (idx + 1).ToString();
            }
        }
        public override string Description
        {
            get
            {
                return "Port " + Pin_ID.ToString();
            }
        }
        /// <summary>
        /// A value that is not PTPTelecomProfilePortSettings throws InvalidCastException from the
        /// cast.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            List[idx] = (PTPTelecomProfilePortSettings)value;

        }
        /// <summary>
        /// Always true, so a serializer writes every port row.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }
    }
}
