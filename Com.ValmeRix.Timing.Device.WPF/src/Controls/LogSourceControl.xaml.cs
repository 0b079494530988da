/*
 * Set of check boxes that edits a LogSource flags property. Bind loads the flags into the boxes,
 * each box change rebuilds the whole value and writes it back, and a source change reloads the
 * boxes. No_Reentry_Count stops the two directions from feeding each other.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Free.Misc;
using Com.ValmeRix.Timing.Device.Logging;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.WPF.Controls;


namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    /// <summary>
    /// Interaction logic for LogSourceControl.xaml
    /// </summary>
    public partial class LogSourceControl : UserControl
    {
        private BindingRecord Member;
        /// <summary>
        /// Nonzero while this control is writing to the boxes or to the source; both handlers
        /// return early while it is set.
        /// </summary>
        private int No_Reentry_Count = 0;

        public LogSourceControl()
        {
            InitializeComponent();
        }

        public void Bind(object obj, string property)
        {
            Member = new BindingRecord(obj, property, Bound_PropertyChanged);

            Update_From_Source();
        }

        private void Bound_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
			Update_From_Source();
        }

		private void Check_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			if (No_Reentry_Count > 0)
			{
				return;
			}

			// The value is rebuilt from all five boxes rather than by toggling one bit; for
			// example, Messages and Errors checked gives Message | Error.
			LogSource new_flag = 0;
			
			if (RadioMessages.IsChecked == true)
			{
				new_flag |= LogSource.Message;
			}
			if (RadioEvents.IsChecked == true)
			{
				new_flag |= LogSource.Event;
			}
			if (RadioErrors.IsChecked == true)
			{
				new_flag |= LogSource.Error;
			}
			if (RadioSFR.IsChecked == true)
			{
				new_flag |= LogSource.SFR;
			}
			if (RadioOther.IsChecked == true)
			{
				new_flag |= LogSource.Other;
			}
			

			// The counter is raised around the write so the source's change notification does not
			// reload the boxes mid-edit.
			No_Reentry_Count++;
            Member.Set(new_flag);
            No_Reentry_Count--;
		}

        /// <summary>Binds data back to UI</summary>
		private void Update_From_Source()
		{
			object o_flag = Member.Get();
			LogSource log_source_flag = (LogSource)o_flag;

			if (No_Reentry_Count > 0)
			{
				return;
			}

			// Any box change events raised while IsChecked is being set are ignored through the
			// counter, so a reload never writes back a value taken from partly updated boxes.
			No_Reentry_Count++;
			

			RadioMessages.IsChecked = (log_source_flag & LogSource.Message) != 0;
			RadioEvents.IsChecked = (log_source_flag & LogSource.Event) != 0;
			RadioErrors.IsChecked = (log_source_flag & LogSource.Error) != 0;
			RadioOther.IsChecked = (log_source_flag & LogSource.Other) != 0;
            RadioSFR.IsChecked = (log_source_flag & LogSource.SFR) != 0;

			No_Reentry_Count--;
		}
	}
}
