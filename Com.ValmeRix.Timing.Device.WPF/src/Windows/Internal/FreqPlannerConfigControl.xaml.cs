/*
 * Rebuilds the Items panel with one FreqPlannerItemConfigControl for each override of a config
 * that applies to the design's part ID, ordered by ID_Sort_Order.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Windows.Internal
{
	public partial class FreqPlannerConfigControl : UserControl
	{
		#region Properties
		#endregion

		#region Construct(s) / Destruct(s)
		public FreqPlannerConfigControl()
		{
			InitializeComponent();
		}
		#endregion

		#region Methods
		public void Bind(IFreqPlannerConfig config)
		{
			config.Update_Defaults();

			UIUtils.Clear_Children(Items);
			foreach (IFreqPlannerPropertyOverride o in config.Overrides.OrderBy(x => x.ID_Sort_Order))
			{
				if (o != null)
					if (o.Is_Used(config.Design.Part_ID))
					{
						Log.Debug("o:{0}", o.ID);

						// ENABLE_SHOW_ALL_OVERRIDES also lists disabled overrides; those, and any
						// with a null Value, are reset to Default first.
						if (FrequencyPlanner.ENABLE_SHOW_ALL_OVERRIDES || o.Enabled)
						{
							if ((o.Value == null) || !o.Enabled)
							{
								// A cloneable default is copied, so the item edits that copy
								// rather than the Default instance itself.
								o.Value = o.Default is ICloneable ? (o.Default as ICloneable).Clone() : o.Default;
							}
							FreqPlannerItemConfigControl itemControl = new FreqPlannerItemConfigControl(o);
							Items.Children.Add(itemControl);
						}
					}
			}
		}
		#endregion
	}
}
