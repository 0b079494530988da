using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Data
{
    /// <summary>
    /// Encapsulates a Design Check Issue
    /// </summary>
    /// <remarks>
    /// The DesignCheckIssue class encapsulates the details for an Issue generated from a Design Check.
    /// The issues are categorized into Errors, Warnings, and Notes.
    /// </remarks>
    [Serializable]
    public class DesignCheckIssue : DesignIssue
    {
        public static readonly string Category_Key = "Category";
        public DesignCheckCategory Category
        {
            get { return GetValue<DesignCheckCategory>(Category_Key); }
            set { SetValue(Category_Key, value); }
        }

        /// <summary>
        /// Not serialized, so after an XML round trip it holds the enum default.
        /// </summary>
        [XmlIgnore]
        public PlanCalc Plan_Calc { get; set; }

        public DesignCheckIssue()
        {
        }

        public override string ToString()
        {
            // The footnote is written after the message even when empty, leaving a trailing space.
            return string.Format("{0}: {1} {2}", Category, Message, Footnote);
        }
    }
}
