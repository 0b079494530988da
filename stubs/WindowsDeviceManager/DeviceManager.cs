// Stand-in for the Windows device manager wrapper (SetupAPI device property queries).
// This platform has no Windows device tree: a path finds no devices.
using System;
using System.Collections.Generic;

namespace WindowsDeviceManager
{
	public class DeviceProperty
	{
		public object Value { get; set; }
	}

	public class DeviceInfo
	{
		readonly Dictionary<string, DeviceProperty> properties = new Dictionary<string, DeviceProperty>();
		public DeviceProperty GetProperty(string key)
		{
			DeviceProperty p;
			if (!properties.TryGetValue(key, out p))
				throw new KeyNotFoundException(key);
			return p;
		}
	}

	public class DeviceManager
	{
		public string Path { get; private set; }
		public static DeviceManager GetDevice(string path) => new DeviceManager { Path = path };
		public IEnumerable<DeviceInfo> GetDevices() => new DeviceInfo[0];
	}

	public static class DevicePropertyKeys
	{
		public static class Device
		{
			public const string BusReportedDeviceDesc = "DEVPKEY_Device_BusReportedDeviceDesc";
			public const string FriendlyName = "DEVPKEY_Device_FriendlyName";
		}
	}
}
