using System.Collections.Generic;
using System.Windows.Controls;

namespace EVBManufacturingTestTool.Controls
{
	/// <summary>
	/// Grid of test records for the log manager.
	/// </summary>
	public partial class TestLogGridControl : UserControl
	{
		public TestLogGridControl()
		{
			InitializeComponent();
		}

		public void Set_Item_Source(IEnumerable<TestLog> logs)
		{
			Grid_Logs.ItemsSource = logs;
		}
	}
}
