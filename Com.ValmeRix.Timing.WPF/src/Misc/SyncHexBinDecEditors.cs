using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.WPF.Controls;
using System;
using System.ComponentModel;
using System.Linq;

namespace Com.ValmeRix.Timing.WPF.Misc
{
	/// <summary>
	/// Keeps bit, hex and numeric editors in sync with each other
	/// by keeping their values the same.
	/// </summary>
	public class SyncHexBinDecEditors : IDisposable
	{
		#region DP backends

		private IBitEditor _Bit_Editor;
		private IHexEditorWithValidation _Hex_Editor;
		private INumericEditor _Numeric_Editor;

		private NumericEncoding _Numeric_Encoding;
		#endregion

		#region non-DPs

		/// <summary>
		/// -1 means no cap but the bit editor's own 16 bits. Any other value makes widths above
		/// it disable the bit editor.
		/// </summary>
		public int Max_Num_Bits_In_Bit_Editor = -1;
		private bool _Syncing;
		private int _Num_Bytes;
		private int _Num_Bits;
		/// <summary>
		/// A counter rather than a flag, so nested updates stay suppressed until the outermost
		/// Sync_Actual_to_Editors has finished.
		/// </summary>
		private int _Update_Semaphore;

		private double _Min;
		private double _Max;

		/// <summary>
		/// Width (Num_Bits/Num_Bytes) and limits (Minimum/Maximum) are mutually exclusive; the
		/// first one set locks out the other.
		/// </summary>
		private bool _Num_Bits_is_set;
		private bool _Num_Bytes_is_set;
		private bool _Limits_are_set;
		private byte[] _Value_Bytes_Store;
		private double _Value_Double;
		GenericBinding _Prop_Value_Bytes_Binding;
		/// <summary>
		/// The last value reported. Notify_ValueUpdated compares against it so the property
		/// write-back and the event fire only on a real change.
		/// </summary>
		byte[] _old_value_bytes;
		#endregion

		public enum NumericEncoding { SignedInteger, UnsignedInteger }



		public SyncHexBinDecEditors()
		{
			Numeric_Encoding = NumericEncoding.UnsignedInteger;
		}

		public event EventHandler<ValueUpdatedEventArgs> ValueUpdated;

		public IBitEditor Bit_Editor { get { return _Bit_Editor; } set { _Bit_Editor = value; } }
		public IHexEditorWithValidation Hex_Editor { get { return _Hex_Editor; } set { _Hex_Editor = value; } }
		public INumericEditor Numeric_Editor { get { return _Numeric_Editor; } set { _Numeric_Editor = value; } }

		public NumericEncoding Numeric_Encoding { get { return _Numeric_Encoding; } set { _Numeric_Encoding = value; } }

		/// <summary>
		/// Number of bytes to represent value's encoded format
		/// </summary>
		/// <remarks>
		/// Non-byte aligned bits are rounded up to get number of bytes
		/// </remarks>
		public int Num_Bytes
		{
			get { return _Num_Bytes; }
			set
			{
				if ((value < 1) || (value > 8))
				{
					throw new ArgumentException("Cannot have less than 1 byte or more than 8 bytes");
				}
				if (_Limits_are_set)
				{
					throw new Exception(@"Since we're setting the limits, we can't set any of the following: Num_Bytes, Num_Bits");
				}

				if (_Num_Bits_is_set)
				{
					throw new Exception(@"A value for the number of bits was already set, can only set number of bits/bytes");
				}
				// Only the byte count is stored here; Start_Syncing derives Num_Bits = 8 *
				// Num_Bytes, e.g. 2 bytes gives 16 bits.
				_Num_Bytes = value;
				_Num_Bytes_is_set = true;
			}
		}

		/// <summary>
		/// Number of bits to represent value's encoded format
		/// </summary>
		/// <remarks>
		/// - Does not need to be byte aligned
		/// - Uses the bit editor if available and it supports this number of bits
		/// </remarks>
		public int Num_Bits
		{
			get { return _Num_Bits; }
			set
			{
				if ((value < 1) || (value > 64))
				{
					throw new ArgumentException("Cannot have less than 1 bit or more than 64 bits");
				}
				if (_Limits_are_set)
				{
					throw new Exception(@"Since we're setting the limits, we can't set any of the following: Num_Bytes, Num_Bits");
				}

				if (_Num_Bytes_is_set)
				{
					throw new Exception(@"A value for the number of bytes was already set, can only set number of bits/bytes");
				}
				// Start_Syncing rounds up to whole bytes, e.g. 12 bits gives (12 + 7) / 8 = 2
				// bytes.
				_Num_Bits = value;
				_Num_Bits_is_set = true;
			}
		}

		public bool Ignore_Bit_Editor
		{
			// With Max_Num_Bits_In_Bit_Editor = 16 and Num_Bits = 24 this is true, and the bit
			// editor is disabled and kept at 0.
			get { return Num_Bits > 16 || Max_Num_Bits_In_Bit_Editor != -1 && Num_Bits > Max_Num_Bits_In_Bit_Editor; }
		}

		public double Minimum
		{
			get { return _Min; }
			set
			{
				if (_Num_Bits_is_set || _Num_Bytes_is_set)
				{
					throw new Exception(@"Since we're setting the number of bits/bytes, we can't set any of the following: Min, Max");
				}
				_Min = value;
				_Limits_are_set = true;
			}
		}

		public double Maximum
		{
			get { return _Max; }
			set
			{
				if (_Num_Bits_is_set || _Num_Bytes_is_set)
				{
					throw new Exception(@"Since we're setting the number of bits/bytes, we can't set any of the following: Min, Max");
				}
				_Max = value;
				_Limits_are_set = true;
			}
		}

		/// <summary>
		/// Setting either representation recomputes the other, pushes both to the editors, and then
		/// notifies. The notify step must run last so that listeners see consistent values.
		/// </summary>
		public byte[] Value_Bytes { get { return _Value_Bytes; } set { _Value_Bytes = value; _Value_Double = Get_Numeric_From_Bytes(value); Sync_Actual_to_Editors(); Notify_ValueUpdated(); } }
		public double Value_Double { get { return _Value_Double; } set { _Value_Double = value; _Value_Bytes = Get_Bytes_From_Numeric(value); Sync_Actual_to_Editors(); Notify_ValueUpdated(); } }

		/// <summary>
		/// Read-only and set by methods that start & stop the syncing
		/// </summary>
		public bool Syncing { get { return _Syncing; } private set { _Syncing = value; } }


		#region private getters/setters

		private byte[] _Value_Bytes { get { return _Value_Bytes_Store; } set { _Value_Bytes_Store = value; } }

		#endregion

		#region public methods

		public void Start()
		{
			Start(0);
		}

		public void Start(double initial_value)
		{
			Start_Syncing();
			Value_Double = initial_value;
		}

		public void Start(byte[] initial_value)
		{
			Start_Syncing();
			Value_Bytes = initial_value;
		}

		public void Start(Object obj, string property)
		{
			Start_Syncing();

			// Prop_Value_Bytes_PropertyChanged re-reads the property on each change. Writes back
			// to it happen only through Notify_ValueUpdated, and only when the bytes differ, which
			// stops a feedback loop.
			_Prop_Value_Bytes_Binding = new GenericBinding(obj, property, Prop_Value_Bytes_PropertyChanged);
			Prop_Value_Bytes_Get();
		}

		public void Stop()
		{
			if (Bit_Editor != null)
			{
				Bit_Editor.ValueUpdated -= Bit_Editor_ValueUpdated;
			}
			if (Hex_Editor != null)
			{
				((IHexEditor)Hex_Editor).ValueUpdated -= Hex_Editor_ValueUpdated;
			}
			if (Numeric_Editor != null)
			{
				Numeric_Editor.ValueUpdated -= Numeric_Editor_ValueUpdated;
			}
			Syncing = false;
		}

		/// <summary>
		/// Call this when you are done using this object - stop syncing
		/// </summary>
		public void Dispose()
		{
			Stop();
		}

		#endregion

		#region event handlers

		private void Hex_Editor_ValueUpdated(object sender, BytesValueUpdatedEventArgs e)
		{
			// A non-zero count means this change came from Sync_Actual_to_Editors, so it is
			// ignored. Otherwise the value would re-enter the setters.
			if (_Update_Semaphore > 0)
			{
				return;
			}
			// the hex editor fires an event whenever the value changes
			// take this new value and use it to update everyone else
			Value_Bytes = ((IHexEditor)Hex_Editor).Bytes;
		}

		private void Bit_Editor_ValueUpdated(object sender, ValueUpdatedEventArgs e)
		{

			if (_Update_Semaphore > 0)
			{
				return;
			}
			// the bit editor fires an event whenever the value changes
			// take this new value and use it to update everyone else
			Value_Double = Bit_Editor.Value;
		}

		private void Numeric_Editor_ValueUpdated(object sender, ValueUpdatedEventArgs e)
		{
			if (_Update_Semaphore > 0)
			{
				return;
			}
			// An empty numeric editor is treated as 0.
			Value_Double = Numeric_Editor.Value_Double ?? 0;
		}

		private void Prop_Value_Bytes_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Prop_Value_Bytes_Get();
		}

		#endregion

		/// <summary>
		/// Get the decoded Numeric value of an encoded Bytes array, based on the encoding and other settings
		/// </summary>
		/// <remarks>
		/// Can be overridden by a derived class
		/// </remarks>
		/// <param name="encoded"></param>
		/// <returns></returns>
		protected virtual double Get_Numeric_From_Bytes(byte[] encoded)
		{
			if (Numeric_Encoding == NumericEncoding.SignedInteger)
			{
				try
				{
					// If the buffer is narrower than Num_Bits, it is read whole. Otherwise the
					// read covers bits Num_Bits-1 down to 0; for example, Num_Bits = 12 reads bits
					// 11..0.
					if ((encoded.Length * 8) < Num_Bits)
					{
						return encoded.ToDouble();
					}
					return encoded.ToDouble(Num_Bits - 1, 0);
				}
				catch
				{
					// Any decode failure, including a null array, yields 0 rather than throwing
					// out of the Value_Bytes setter.
					return 0;
				}
			}
			else
			{
				try
				{
					return encoded.ToDouble();
				}
				catch
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Get the encoded Bytes value of a decoded Numeric value, based on the encoding and other settings
		/// </summary>
		/// <remarks>
		/// Can be overridden by a derived class
		/// </remarks>
		/// <param name="decoded"></param>
		/// <returns></returns>
		protected virtual byte[] Get_Bytes_From_Numeric(double decoded)
		{
			byte[] encoded;
			if (Numeric_Encoding == NumericEncoding.SignedInteger)
			{
				// The buffer is sized by Num_Bytes before the write. A failed write leaves it at
				// all zeros instead of throwing.
				encoded = new byte[Num_Bytes];
				try
				{
					((long)decoded).To_Bytes(encoded, Num_Bits - 1, 0);
				}
				catch
				{
				}
			}
			else
			{
				encoded = ((ulong)decoded).To_Bytes(Num_Bytes);
			}
			return encoded;
		}

		#region private methods

		private void Start_Syncing()
		{
			if (Bit_Editor == null)
			{
				if (Hex_Editor == null && Numeric_Editor == null)
				{
					throw new Exception(@"Requires atleast a hex editor or a numeric editor, otherwise nothing to sync");
				}
			}
			// Detaches any handlers from an earlier Start, so calling Start again does not
			// subscribe twice.
			Stop();

			// check for consistency...
			if (_Num_Bits_is_set || _Num_Bytes_is_set)
			{
				if (_Num_Bits_is_set)
				{
					// Derives the missing width from whichever one was set. Explicit limits are
					// then replaced by the full range of that width.
					_Num_Bytes = (Num_Bits + 7) / 8;
				}
				else
				{
					_Num_Bits = 8 * Num_Bytes;
				}

				// Auto Limits...
				if (Numeric_Encoding == NumericEncoding.UnsignedInteger)
				{
					_Min = 0;
					_Max = (double)Num_Bits.Bits_Max_Unsigned();
				}
				else
				{
					_Min = Num_Bits.Bits_Min_Signed();
					_Max = Num_Bits.Bits_Max_Signed();
				}
			}
			else if (_Limits_are_set)
			{
				// auto calculate num_bits and num_bytes
				if (Numeric_Encoding == NumericEncoding.UnsignedInteger)
				{
					// Limits mode sizes the value from Maximum alone, and Num_Bits is always a
					// whole number of bytes.
					_Num_Bytes = ((ulong)Maximum).Bytes_Count();
				}
				else
				{
					_Num_Bytes = Math.Max(((long)Maximum).Bytes_Count(), ((long)Minimum).Bytes_Count());
				}
				_Num_Bits = _Num_Bytes * 8;
			}
			else
			{
				throw new Exception(@"Num_Bytes was not set....");
			}


			if (Hex_Editor != null)
			{
				Hex_Editor.Min_Num_Bytes = 1;
				// Min and max byte counts are set before the limits, fixing the hex editor at
				// Num_Bytes wide.
				Hex_Editor.Max_Num_Bytes = ((IHexEditor)Hex_Editor).Num_Bytes = Num_Bytes;
				if (Numeric_Encoding == NumericEncoding.SignedInteger)
				{
					Hex_Editor.Minimum = (ulong)(Hex_Editor.Maximum = 0);
				}
				else
				{
					Hex_Editor.Minimum = (ulong)Minimum;
					// A 64-bit Maximum is 2^64 as a double, past what a ulong cast can hold.
					Hex_Editor.Maximum = Maximum >= ulong.MaxValue ? ulong.MaxValue : (ulong)Maximum;
				}
				((IHexEditor)Hex_Editor).ValueUpdated += Hex_Editor_ValueUpdated;
			}
			if (Bit_Editor != null)
			{
				if (!Ignore_Bit_Editor)
				{
					// if the Bit_Editor Num_Bits is less than the one we want to represent then we have to ignore it in the syncing calculations
					// because there's no way the bit editor can represent more bits than an unsigned short (16)
					Bit_Editor.Num_Bits = (Max_Num_Bits_In_Bit_Editor == -1) ? Num_Bits : Math.Min(Num_Bits, Max_Num_Bits_In_Bit_Editor);
					Bit_Editor.IsEnabled = true;
					Bit_Editor.ValueUpdated += Bit_Editor_ValueUpdated;
				}
				else
				{
					Bit_Editor.IsEnabled = false;
					Bit_Editor.Value = 0;
				}
			}
			if (Numeric_Editor != null)
			{
				// Whole numbers only, stepping by 1 and bounded by the computed limits.
				Numeric_Editor.Decimal_Places = 0;
				Numeric_Editor.Increment = 1;
				Numeric_Editor.Minimum = Minimum;
				Numeric_Editor.Maximum = Maximum;
				Numeric_Editor.ValueUpdated += Numeric_Editor_ValueUpdated;
			}
			Syncing = true;
		}

		private void Prop_Value_Bytes_Get()
		{
			if (_Prop_Value_Bytes_Binding.Property_Type == typeof(byte[]))
			{
				try { Value_Bytes = (byte[])_Prop_Value_Bytes_Binding.Get(); } catch { Value_Bytes = null; }
			}
			else
			{
				try { Value_Double = _Prop_Value_Bytes_Binding.Get<double>(); } catch { Value_Bytes = null; }
			}
		}

		private void Prop_Value_Bytes_Set()
		{
			if (_Prop_Value_Bytes_Binding.Property_Type == typeof(byte[]))
			{
				_Prop_Value_Bytes_Binding.Set_With_Catch(Value_Bytes);
			}
			else
			{
				_Prop_Value_Bytes_Binding.Set_With_Catch(Value_Double);
			}
		}

		private void Notify_ValueUpdated()
		{
			var old_values = _old_value_bytes;
			_old_value_bytes = Value_Bytes;
			if (!old_values.EqualBits(Value_Bytes))
			{
				if (_Prop_Value_Bytes_Binding != null)
				{
					Prop_Value_Bytes_Set();
				}
				OnValueUpdated();
			}
		}

		protected virtual void OnValueUpdated()
		{
			ValueUpdated?.Invoke(this, new ValueUpdatedEventArgs());
		}

		private void Sync_Actual_to_Editors()
		{
			// Hex_Editor probably won't fire an event when its value is updated
			// as a result of another editor's value changing, but just to be safe, I'm
			// adding a counter thing where I ignore changes going this direction...
			_Update_Semaphore++;
			// Every editor write sits between the increment and the decrement. If the decrement is
			// skipped, all later edits are ignored.
			if (Hex_Editor != null)
			{
				((IHexEditor)Hex_Editor).Bytes = Value_Bytes;
			}
			if (Bit_Editor != null)
			{
				if (!Ignore_Bit_Editor)
				{
					// This cast truncates to 16 bits. Ignore_Bit_Editor is meant to keep wider
					// values away from this line.
					Bit_Editor.Value = (ushort)Value_Double;
				}
			}
			if (Numeric_Editor != null)
			{
				Numeric_Editor.Value_Double = Value_Double;
			}
			_Update_Semaphore--;
		}

		#endregion
	}
}
