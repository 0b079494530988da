using System.IO;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan
{
    using Com.ValmeRix.Timing.Device.FrequencyPlan;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si533x.Data;
    using System;
    using System.Xml.Serialization;
    using A;

    /// <summary>
    /// Describes the characteristics of an output clock divider
    /// </summary>
    [Serializable, VT, XmlType(Namespace = "http://www.vendor.example/timing/Si533x")]
    public class ODivider : OutputDivider<Si533xDesign, Si533xClockOutputConfig>
    {
        /// <summary>
        /// Base_Name comes from the localized dictionary, so the displayed name follows the current
        /// language table.
        /// </summary>
        public override string Base_Name => I18nDictionary.SION;

        /// <summary>
        /// Initializes a new instance of the <see cref="ODivider"/> class.
        /// </summary>
        public ODivider() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ODivider" /> class.
        /// </summary>
        /// <param name="design">The design.</param>
        /// <param name="i">The i.</param>
        public ODivider(Si533xDesign design, int i) : base(design, i) { }
    }

    /// <summary>
    /// Describes the characteristics of a N divider
    /// </summary>
    [Serializable, XmlType(Namespace = "http://www.vendor.example/timing/Si533x"), VT]
    public class NDivider : OutputDivider<Si533xDesign, Si533xClockOutputConfig>
    {
        /// <summary>
        /// NDivider takes its base name from a separate dictionary entry, so its names differ from
        /// ODivider names.
        /// </summary>
        public override string Base_Name => I18nDictionary.SIND;

        /// <summary>
        /// Initializes a new instance of the <see cref="NDivider"/> class.
        /// </summary>
        public NDivider() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="NDivider"/> class.
        /// </summary>
        /// <param name="design">The associated design</param>
        /// <param name="i">The i index of the divider</param>
        public NDivider(Si533xDesign design, int i) : base(design, i) { }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // The multi-profile summary is taken only when the divider is used and has a design; a
            // null Design or an unused divider always falls through to the single-profile summary.
            if (Is_Used && Design != null && Design.Meta.Is_Multiprofile)
            {
                return _serialize_for_multi_profile();
            }
            else { return _serialize_for_single_profile(); }
        }

        /// <summary>
        /// Serialize this device != to property view !!!
        /// </summary>
        private string _serialize_for_multi_profile()
        {
            // The summary is built line by line and returned as a single multi-line string.
            var sb = new StringWriter();
            // The multi-profile summary never prints "Unused", since this path is reached only for
            // a used divider.
            sb.WriteLine("{0}", Name);
            // A null Value prints as "--", so a divider with no computed value still yields a
            // summary line.
            sb.WriteLine("    Value: {0}", Value == null ? "--" : Value.ToDividerString());
            // One line is written per driven output, giving its user name and its own text with
            // error; an empty Outputs list leaves just the name and value lines.
            foreach (var odiv in Outputs)
                sb.WriteLine("    {0}: {1}", odiv.User_Name, odiv.ToStringWithError());
            return sb.ToString();
        }

        /// <summary>
        /// Serialize this device != to property view !!!
        /// </summary>
        private string _serialize_for_single_profile()
        {
            // In single-profile mode an unused divider prints only its name and "Unused", with no
            // value or output lines.
            var sb = new StringWriter();
            sb.WriteLine("{0}", Name);
            if (!Is_Used)
                sb.WriteLine("    Unused");
            else
            {
                sb.WriteLine("    Value: {0}", Value == null ? "--" : Value.ToDividerString());
                foreach (var odiv in Outputs)
                    sb.WriteLine("    {0}: {1}", odiv.User_Name, odiv.ToStringWithError());
            }
            return sb.ToString();
        }

    }


    /// <summary>
    /// Describes the characteristics of d list of ODivider objects
    /// </summary>
    [Serializable, VT]
    public class ODividerList : OutputDividerList<Si533xDesign, Si533xClockOutputConfig, ODivider>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ODividerList"/> class.
        /// </summary>
        public ODividerList() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ODividerList" /> class.
        /// </summary>
        /// <param name="design">The design.</param>
        /// <param name="count">The count.</param>
        public ODividerList(Si533xDesign design, int count) : base(design, count) { }
    }

    /// <summary>
    /// Describes the characteristics of a list of N divider objects
    /// </summary>
    [Serializable, VT]
    public class NDividerList : OutputDividerList<Si533xDesign, Si533xClockOutputConfig, NDivider>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NDividerList"/> class.
        /// </summary>
        public NDividerList() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="NDividerList"/> class.
        /// </summary>
        /// <param name="design">The associate master design</param>
        /// <param name="count">The number of items to initialize in the collection</param>
        public NDividerList(Si533xDesign design, int count) : base(design, count) { }
    }

}
