/*
 * Ties a group of RadioButtonWithTextWrap controls to one property of an object, each control
 * standing for one value. Bind wraps the object and property and binds every control, whether it
 * was added before or after the call. After each add, bind or check, Update_All_Others sets
 * Input_Needed on every control. Checked events are raised again as CheckedChanged.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF;
namespace Com.ValmeRix.Timing.WPF.Misc
{
	public class RadioButtonWithTextWrapBinder<TValue>
	{
		private class Row_Value
		{
			public RadioButtonWithTextWrap Control;
			public object Value;

			public void  Bind(PropertyChangedWrapper wrapper )
			{
				this.Control.Bind(
					wrapper.Object
					, wrapper.Property
					, this.Value);
			}
		}

		private PropertyChangedWrapper Wrapper;

		private PelsaRel<Row_Value>  Collection = new PelsaRel<Row_Value>();

		public RadioButtonWithTextWrapBinder( ) { ; }
		public RadioButtonWithTextWrapBinder( object obj, string property)
		{
			this.Bind(obj,property);
		}

		public event EventHandler CheckedChanged;

		public void Bind(object obj, string property)
		{
			this.Wrapper = new PropertyChangedWrapper( obj, property, null );
			foreach ( var item in this.Collection)
			{
				item.Bind( this.Wrapper);
			}
			this.Update_All_Others();
		}

		public void  Add(RadioButtonWithTextWrap radio_wrap_control, TValue value)
		{
			// Throws if the same control is added twice. Two controls may still share one value.
			if (this.Collection.Count(x => x.Control == radio_wrap_control) > 0)
			{
				throw new Exception($@"Radio wrap control {radio_wrap_control} for value {value} was added more than once");
			}
			radio_wrap_control.Checked += this.Control_Checked;
			var row = new Row_Value() { Control = radio_wrap_control, Value = value };
			this.Collection.Add(row);
			// Binds now only if Bind has already run; otherwise the loop in Bind binds this row
			// later.
			if (this.Wrapper != null)
			{
				row.Bind( this.Wrapper );
			}
			this.Update_All_Others();
		}

		private void Control_Checked(object sender, EventArgs e)
		{
			// Raises the event before Input_Needed is refreshed, so handlers still see the old
			// flags.
			this.OnCheckedChanged();
			this.Update_All_Others();
		}

		protected virtual void OnCheckedChanged()
		{
			this.CheckedChanged?.Invoke(
				sender: this
				, e: new EventArgs());
		}
		private void Update_All_Others()
		{
			// With three controls and none checked, all three get Input_Needed true; once one is
			// checked, all three get false.
			bool any_checked = this.Collection.Any(x => x.Control.IsChecked == true);
			this.Collection.ForEach((x) => x.Control.Input_Needed = !any_checked);
		}

		/// <summary>
		/// The one-argument form the Si535x part-number page calls: binds to the object's property of
		/// type TValue.
		/// </summary>
		public void Bind(object obj)
		{
			// Uses the first public property whose type is exactly TValue. If there is none, First
			// throws InvalidOperationException.
			this.Bind(obj, obj.GetType().GetProperties().First(p => p.PropertyType == typeof(TValue)).Name);
		}
	}
}
