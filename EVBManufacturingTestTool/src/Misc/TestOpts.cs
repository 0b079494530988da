using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Misc.EVBTesting;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace EVBManufacturingTestTool
{
	/// <summary>
	/// The test tool's selections: part family, board, USB device and the tests of the family.
	/// Each change is announced so that the main window can refresh its lists.
	/// </summary>
	public class TestOpts : NotifyPropertyChanged
	{
		PartFamilyID _part_family = PartFamilyID.None;
		USBXpressDevice _usb;
		IDUTEVBDeviceAPI _api;
		IEnumerable<EVBTester.EVBOperation> _tests = new List<EVBTester.EVBOperation>();

		/// <summary>
		/// Selected part family; NONE until the user picks one.
		/// </summary>
		public PartFamilyID Part_Family
		{
			get { return _part_family; }
			set { if (_part_family == value) return; _part_family = value; OnPropertyChanged(); }
		}

		/// <summary>
		/// USB device under test (the board's, or an unknown device without firmware).
		/// </summary>
		public USBXpressDevice USB
		{
			get { return _usb; }
			set { if (_usb == value) return; _usb = value; OnPropertyChanged(); }
		}

		/// <summary>
		/// API of the board under test; null for an unknown device. A change is announced as a USB
		/// change too: the main window then takes the board's USB device and tests from it.
		/// </summary>
		public IDUTEVBDeviceAPI API
		{
			get { return _api; }
			set { if (_api == value) return; _api = value; OnPropertyChanged(); OnPropertyChanged(nameof(USB)); }
		}

		/// <summary>
		/// Every test offered for the selected board, optional and mandatory.
		/// </summary>
		public IEnumerable<EVBTester.EVBOperation> Tests
		{
			get { return _tests; }
			set { _tests = value; OnPropertyChanged(); }
		}
	}
}
