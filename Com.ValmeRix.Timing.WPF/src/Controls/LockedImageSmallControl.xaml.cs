/*
 * Shows a small padlock whose visibility and tooltip follow the Reason of the IFixedValue passed
 * to Set, with No_Fixed_Value_Mode choosing collapse or hide when there is no reason.
 */
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.WPF.Controls
{
	public partial class LockedImageSmallControl : UserControl
	{
		public LockedImageSmallControl()
		{
			this.InitializeComponent();
		}
		/// <summary>
		/// Defaults to Hidden, so unless the mode is set, Set passes false as its collapse flag.
		/// </summary>
		public static DependencyProperty No_Fixed_Value_Mode_Property = DependencyProperty.Register(nameof(No_Fixed_Value_Mode), typeof(NoFixedValueMode), typeof(LockedImageSmallControl), new FrameworkPropertyMetadata(NoFixedValueMode.Hidden));

		[Description("When Set(IFixedValue) is called and there is no fixed value passed, this determines whether to hide or collapse this padlock.")]
        [System.ComponentModel.Category("ValmeRix")]
        public NoFixedValueMode No_Fixed_Value_Mode
		{
			get
			{
				return (NoFixedValueMode)GetValue(No_Fixed_Value_Mode_Property);
			}
			set
			{
				SetValue(No_Fixed_Value_Mode_Property, value);
			}
		}

        #region Settings
        public enum NoFixedValueMode
        {
            Collapse,
            Hidden
        }
        #endregion

        public void Set(IFixedValue fixed_value)
		{
			// The padlock shows only for a non-blank Reason, so a null value, null Reason or
			// whitespace all count as no fixed value.
			this.SetVisible(!string.IsNullOrWhiteSpace(fixed_value?.Reason), No_Fixed_Value_Mode == NoFixedValueMode.Collapse);

			// A null value clears the tooltip.
			this.ToolTip = fixed_value != null ? fixed_value.Reason : null;

			// Keep this control accessible so that user can get tooltip explaining why it's locked
			this.IsEnabled = true;
		}
	}
}
