using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace Com.ValmeRix.Timing.WPF.Misc
{
	/// <summary>
	/// Must be COM-visible for page script to call Html_Clicked through ObjectForScripting.
	/// </summary>
	[ComVisible( true )]
	public class RunOnWebBrowserClick
	{
		//	set an instance as the browser's ObjectForScripting and call Html_Clicked(guid) from the page
		//	to run the action registered under that guid

		private static Dictionary<string, Action> Registered_Actions = new Dictionary<string, Action>();

		public static void Register(string guid, Action action)
		{
			// Registering an existing guid replaces its action.
			Registered_Actions[guid] = action;
		}

		public static void Unregister(string guid)
		{
			if (Registered_Actions.ContainsKey(guid))
			{
				Registered_Actions.Remove(guid);
			}
		}

		public void Html_Clicked(string guid )
		{
			// An unregistered guid throws rather than being ignored.
			if ( !Registered_Actions.ContainsKey(guid) )
			{
				throw new Exception($@"Guid {guid} has not been registered");
			}
			Registered_Actions[guid].Invoke();
		}
	}
}
