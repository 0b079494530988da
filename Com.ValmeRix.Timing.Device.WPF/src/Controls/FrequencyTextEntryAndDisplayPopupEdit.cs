/*
 * Popup editor that shows a clock frequency as a caption and opens a FrequencyTextEntryControl to
 * edit it. Bind stores the clock, attaches Validate to its PropertyChanged through the
 * subscription helper, and refreshes the caption. After that, each clock change, custom-caption
 * change or combo resize recomputes the caption, and clock changes are handled on the UI thread.
 * Just before the popup opens, its control is bound to the same clock and then focused. A plain
 * RationalFraction or double property is edited by wrapping it in BoundClockFrequency, which
 * copies values both ways between the property and the clock.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Free.Misc;
using DevExpress.Xpf.Editors;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;
using DescriptionAttribute = System.ComponentModel.DescriptionAttribute;


namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	public class FrequencyTextEntryAndDisplayPopupEdit: PopupEditControlWithManager<FrequencyTextEntryAndDisplayControl>
	{
		private enum Frequency_Mode { Rational, Double }
		/// <summary>
		/// Update_Caption tests only Custom and ExpressionOnly by name; every other mode takes the
		/// fitted-digits decimal branch.
		/// </summary>
		public enum CaptionMode { ExpressionOnly, EvaluatedOnly, Custom, Clock_Frequency, ForceUserFractionIfIEEE, ForceDecimal,
			// The Si5332 output frequency editor's mode (shown as the evaluated frequency).
			Bandwidth }

		public static DependencyProperty Custom_Caption_Property = DependencyProperty.Register(
			"Custom_Caption", typeof(string), typeof(FrequencyTextEntryAndDisplayPopupEdit), new FrameworkPropertyMetadata(
			(string)null, FrameworkPropertyMetadataOptions.None, (d, e) => ((FrequencyTextEntryAndDisplayPopupEdit)d).On_Custom_Caption_Changed(
			e)));

		[Category("ValmeRix")]
		[Description("Custom caption to display in frequency text entry, make sure to set Caption_Mode to Custom")]
		public string Custom_Caption
		{
			get => (string)GetValue(Custom_Caption_Property);
			set => SetValue(Custom_Caption_Property, value);
		}

		public static DependencyProperty Caption_Mode_Property = DependencyProperty.Register(
			"Caption_Mode", typeof(CaptionMode), typeof(FrequencyTextEntryAndDisplayPopupEdit), new FrameworkPropertyMetadata(
			CaptionMode.ExpressionOnly));

		[Category("ValmeRix")]
		[Description("What to display in the popup edit caption")]
		public CaptionMode Caption_Mode
		{
			get => (CaptionMode)GetValue(Caption_Mode_Property);
			set => SetValue(Caption_Mode_Property, value);
		}

		protected IClockFrequency Clock { get; private set; }

		/// <summary>
		/// Plain property target for Bind(SimpleBindingInfo); Min and Max become the range list
		/// reported by the wrapping clock's Frequency_Ranges, and both default to 0.0.
		/// </summary>
		public class SimpleBindingInfo
		{
			public Object Data = null;
			public string Property = null;
			public double Min = 0.0;
			public double Max = 0.0;
		}

		public FrequencyTextEntryAndDisplayPopupEdit()
		{
			// The wire and unwire delegates are set here so that each Wireup in Bind attaches
			// Validate to the bound clock's PropertyChanged.
			Event_Subscription_Helper = new EventSubscriptionHelper<IClockFrequency>(this);
			Event_Subscription_Helper.Wire = Subscribe;
			Event_Subscription_Helper.Unwire = Unsubscribe;

			// The manager and combo handlers are given to UIUtils.Run_Load_Unload as an
			// attach/detach pair rather than being attached once here.
			UIUtils.Run_Load_Unload(this, Wire_Events, Unwire_Events);

			Combo.TextTrimming = TextTrimming.None;
		}



		/// <summary>Binds the specified clock to the control.</summary>
		public virtual void Bind(IClockFrequency clock)
		{
			Clock = clock;

			// Validation_Error is read from the clock at once so an invalid value is flagged
			// before any property change arrives; with a null clock it is left as it was, and the
			// caption goes blank and disabled.
			Event_Subscription_Helper.Wireup(Clock);
			if (Clock != null)
			{
				Validation_Error = Clock.Error_For_Frequency_Editor();
			}

			Update_Caption();
		}

		/// <summary>
		/// Wraps a plain property in a BoundClockFrequency adapter so it can be edited like a clock. The
		/// property's type must be RationalFraction or double.
		/// </summary>
		public virtual void Bind(SimpleBindingInfo info)
		{
			Bind(new BoundClockFrequency(info));
		}

		#region Events

		/// <summary>
		/// Rebinding on each opening keeps the popup control on the current Clock even if Bind has
		/// been called again since the control was created.
		/// </summary>
		void Manager_BeforePopup(object sender, EventArgs e)
		{
			Manager.Control.Bind(Clock);
		}

		void Manager_PopupOpened(object sender, EventArgs e)
		{
			Manager.Control.Focus_And_Select();
		}

		/// <summary>
		/// The number of digits in the caption depends on the width, so a resize re-runs the fit;
		/// this is skipped while no clock is bound.
		/// </summary>
		void Combo_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (Clock != null)
			{
				Update_Caption();
			}
		}

		protected void On_Custom_Caption_Changed(DependencyPropertyChangedEventArgs e)
		{
			Update_Caption();
		}

		/// <summary>
		/// Handles every PropertyChanged of the bound clock. The work runs synchronously through
		/// UIUtils.Run_On_UI_Thread_Sync because it sets Caption, the combo and Validation_Error.
		/// </summary>
		protected void Validate(object sender, EventArgs e)
		{
			UIUtils.Run_On_UI_Thread_Sync(() =>
			{
				Update_Caption();
				Validation_Error = Clock.Error_For_Frequency_Editor();
			});
		}

		/// <summary>
		/// Called by Update_Caption in Custom mode and does nothing here, so a Custom caption
		/// changes only where a derived class sets it.
		/// </summary>
		protected virtual void Update_Custom_Caption()
		{
		}

		/// <summary>
		/// Sets the caption and whether the combo is enabled and flagged as needing input, checking
		/// in order. Custom mode delegates. An unbound or not-ready clock gives a blank, disabled
		/// combo. A clock with no frequency gives a blank, disabled combo when standalone, and
		/// otherwise an enabled "Enter Freq" prompt with Input_Needed set. In every other case the
		/// frequency is shown, editable unless the clock is standalone.
		/// </summary>
		private void Update_Caption()
		{
			if (Caption_Mode == CaptionMode.Custom)
			{
				Update_Custom_Caption();
			}
			else if (Clock == null || !Clock.Is_Ready_For_Frequency_Entry)
			{
				Caption = "";
				Combo.IsEnabled = false;
				Input_Needed = false;
			}
			else if (Clock.Frequency == null || RationalFraction.Are_Equal(Clock.Frequency, null))
			{
				if (Clock.Edit_Mode == ClockEditMode.Standalone)
				{
					Combo.IsEnabled = false; //standalone clocks don't have the edit mode functionality
					Input_Needed = false;
					Caption = "";
				}
				else
				{
					Combo.IsEnabled = true;
					Input_Needed = true;
					Caption = "Enter Freq";
				}
			}
			else
			{
				Combo.IsEnabled = (Clock.Edit_Mode != ClockEditMode.Standalone);
				Input_Needed = false;

				// ExpressionOnly shows the text the user typed rather than the evaluated value.
				if (Caption_Mode == CaptionMode.ExpressionOnly)
				{
					Caption = Clock.Frequency_User;
				}
				else
				{
					if (!Clock.Is_Freq_Valid && RationalFraction.Are_Equal (Clock.Frequency, null))
					{
						//the whole shebang is invalid, so just display with the expression
						Caption = Clock.Frequency_User;
					}
					else
					{
						// Tries digit counts from ClockFrequency.MaxEntryChars down to min_sigs
						// and keeps the first, and so the largest, whose measured text plus
						// edit_chrome_width fits ActualWidth. If none fits, or the control has no
						// width yet, min_sigs is used. For example, with ActualWidth 120, a string
						// measuring 95 needs 125 and is passed over, while one measuring 85 needs
						// 115 and is taken.
						const int min_sigs = 4;

						int resulting_sigs;
						if (ActualWidth > 0.0)
						{
							const double edit_chrome_width = 30.0;

							double control_content_width = ActualWidth;

							var expanded = Clock.Frequency.Rationalized_For_Display(ClockFrequency.MaxEntryChars);

							resulting_sigs = min_sigs;
							for (int sigs = (int)ClockFrequency.MaxEntryChars; sigs >= min_sigs; sigs--)
							{
								double width = UIUtils.MeasureString(Clock.Frequency.ToFreqString(sigs: (int)sigs), Combo).Width + edit_chrome_width;
								if (width <= ActualWidth)
								{
									resulting_sigs = sigs;
									break;
								}
							}
						}
						else
						{
							resulting_sigs = min_sigs;
						}

						Caption = Clock.Frequency.ToFreqString(mode: RationalFraction.FormatMode.Reduced, sigs: resulting_sigs);
					}
				}
			}
		}

		#endregion
		#region Details

		/// <summary>
		/// Tracks which clock Validate is wired to; its Wire and Unwire delegates are set in the
		/// constructor.
		/// </summary>
		private readonly EventSubscriptionHelper<IClockFrequency> Event_Subscription_Helper;

		void Subscribe(IClockFrequency item)
		{
			item.PropertyChanged += Validate;
		}

		void Unsubscribe(IClockFrequency item)
		{
			item.PropertyChanged -= Validate;
		}

		void Wire_Events()
		{
			Manager.BeforePopup += Manager_BeforePopup;
			Manager.PopupOpened += Manager_PopupOpened;
			Combo.SizeChanged += Combo_SizeChanged;
		}

		void Unwire_Events()
		{
			Manager.BeforePopup -= Manager_BeforePopup;
			Manager.PopupOpened -= Manager_PopupOpened;
			Combo.SizeChanged -= Combo_SizeChanged;
		}

		/// <summary>
		/// Adapter that lets a plain property be edited as a clock. The constructor reads the
		/// property's set type to choose rational or double storage; after that, a source change
		/// reloads the value and a Frequency change is written back to the source.
		/// </summary>
		private class BoundClockFrequency: ClockFrequency
		{
			private readonly SimpleBindingInfo Data_Info;
			private readonly Frequency_Mode Data_Format_Enum;

			private readonly BindingRecord Member;

			public BoundClockFrequency(SimpleBindingInfo data)
			{
				Data_Info = data;
				Member = new BindingRecord(data.Data, data.Property, Member_Changed);

				// Any other property type, such as int, throws here, so the property must be
				// assignable to RationalFraction or be exactly double.
				Type type = Record.Get_Set_Type(data.Data, data.Property);
				if (type.Is_Assignable_To(typeof (RationalFraction)))
				{ Data_Format_Enum = Frequency_Mode.Rational; }
				else if (type == typeof (double))
				{ Data_Format_Enum = Frequency_Mode.Double; }
				else
				{
					throw new Exception ($"Bad property {data.Property} in frequency source");
				}

				Update_Format_From_Source();
			}

			private void Update_Format_From_Source()
			{
				if (Data_Format_Enum == Frequency_Mode.Double)
				{
					Frequency_Double = Member.Get<double>();
				}
				else
				{
					Frequency = Member.Get<RationalFraction>();
				}
			}

			private void Update_Format_To_Source()
			{
				if (Data_Format_Enum == Frequency_Mode.Double)
				{
					Member.Set_With_Catch(Frequency_Double);
				}
				else
				{
					Member.Set_With_Catch(Frequency);
				}
			}

			/// <summary>
			/// Only Frequency_Key changes are pushed to the bound property; the base notification
			/// still runs for every property.
			/// </summary>
			public override void OnPropertyChanged(string property)
			{
				if (property == Frequency_Key)
				{
					Update_Format_To_Source();
				}

				base.OnPropertyChanged(property);
			}

			/// <summary>
			/// Reports the single range from Min to Max taken from the binding info, so the allowed
			/// range comes from the caller rather than from a device.
			/// </summary>
			public override A.FrequencyRangeList Frequency_Ranges()
			{
				return A.FrequencyRangeList.Create(Data_Info.Min, Data_Info.Max);
			}

			private void Member_Changed(object sender, PropertyChangedEventArgs e)
			{
				Update_Format_From_Source();
			}
		}








		#endregion
	}
}
