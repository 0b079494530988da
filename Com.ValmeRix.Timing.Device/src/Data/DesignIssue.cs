/*
 * Holds an issue's message and footnote in the key-value store inherited from
 * NotifyPropertyChanged, under the static key names; the footnote is marked to be skipped by XML
 * serialization.
 */
using System;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data
{
    [Serializable]
    public class DesignIssue : NotifyPropertyChanged
    {
        public static readonly string Message_Key = "Message";
        public string Message
        {
            get { return GetValue<string>(Message_Key); }
            set { SetValue(Message_Key, value); }
        }

        public static readonly string Footnote_Key = "Footnote";
        [XmlIgnore]
        public string Footnote
        {
            get { return GetValue<string>(Footnote_Key); }
            set { SetValue(Footnote_Key, value); }
        }


        public DesignIssue()
        {
        }

        /// <summary>
        /// The message is formatted once here, so braces in fmt must match args or string.Format
        /// throws.
        /// </summary>
        public DesignIssue(string fmt, params object[] args)
        {
            Message = string.Format(fmt, args);
        }
    }
}
