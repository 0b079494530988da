/*
 * Window preferences that are persisted with XML serialization. They add a first-time flag stored
 * under a key, popup manager preferences, and the application version, which is serialized as a
 * string element named App_Version.
 */
using System.Windows;
using System.Xml.Serialization;
using System;

namespace Com.ValmeRix.Timing.WPF.Misc
{
	[Serializable]
	[Versioned]
	public class WindowAppPrefs : WindowPrefs, IWindowAppPrefs
	{
		
		public static readonly string First_Time_Key = "First_Time";
		
		public virtual bool First_Time { get { return Get_Value<bool>(First_Time_Key); } set { Set_Value(First_Time_Key, value); } }
		
		public PopupManagerPrefs Popup = new PopupManagerPrefs();
		
		[XmlIgnore]
		public System.Version App_Version { get; set; }
		
		[XmlElement("App_Version")]
		public string App_Version_String
		{
			get
			{
				return App_Version.ToString();
			}
			set
			{
				App_Version = new Version(value);
			}
		}
		
		/// <summary>
		/// Empty hook that subclasses can override.
		/// </summary>
		protected internal virtual void Post_Deserialize()
		{
			
		}
	}
}
