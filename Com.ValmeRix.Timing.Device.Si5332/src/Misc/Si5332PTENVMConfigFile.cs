/*
 * Renders named text sections that describe NVM contents. The abstract base's ToString lays out a
 * fixed frame around each section: a header carrying Name, a summary part, a separator carrying
 * Name, a data part and a closing line carrying Name. Each subclass fills the two parts. The
 * config section dumps protection control bytes and a list of frames (ECC length, data, ECC
 * parity) as addressed 16-byte rows starting at Frame_Data_Start. The XOSC and VCO calibration
 * sections derive their frequency from the design and emit it as four bytes of a single-precision
 * float.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
	public abstract class Si5332PTENVMFileSection
	{
		private string nameField;

		/// <summary>
		/// Rebuilt on every ToString call, so calling ToString twice does not repeat output.
		/// </summary>
		private MGL sb_file;

		/// <summary>
		/// Read by subclass constructors; the XOSC section dereferences it at once, so it needs a
		/// non-null design.
		/// </summary>
		protected Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design Design;

		protected Si5332PTENVMFileSection(Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design design)
			: base()
		{
			this.Design = design;
		}

		public virtual string Name
		{
			get
			{
				return this.nameField;
			}
			set
			{
				this.nameField = value;
			}
		}

		/// <summary>
		/// The order is fixed: the summary output always comes before the separator and the data
		/// output after it, and both abstract methods write into the same builder.
		/// </summary>
		public override string ToString()
		{
			this.sb_file = new MGL();
			this.sb_file.BZ();
			this.sb_file.GZ(GFA.ZZ(45912), new object[]{
				this.Name
			});
			this.sb_file.GZ(GFA.ZZ(45947));
			this.Generate_Summary_Section(this.sb_file);
			this.sb_file.GZ(GFA.ZZ(45982), new object[]{
				this.Name
			});
			this.Generate_Data_Section(this.sb_file);
			this.sb_file.GZ(GFA.ZZ(45999), new object[]{
				this.Name
			});
			return this.sb_file.ToString();
		}

		protected abstract void Generate_Summary_Section(MGL string_builder);

		protected abstract void Generate_Data_Section(MGL string_builder);
	}

	public class Si5332PTENVMFileConfigSection : Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332PTENVMFileSection
	{
		/// <summary>
		/// Each frame is emitted as ECC_LEN, then Data, then ECC_PAR bytes, in that order, by
		/// Generate_Data_Section.
		/// </summary>
		public class Frame
		{
			public List<byte> ECC_LEN;
			public List<byte> Data;
			public List<byte> ECC_PAR;

			public Frame()
				: base()
			{
				this.ECC_LEN = new List<byte>();
				this.Data = new List<byte>();
				this.ECC_PAR = new List<byte>();
			}
		}

		private int frame_numberField;
		private byte prot0_ctrlField;
		private byte prot1_ctrlField;
		private List<Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332PTENVMFileConfigSection.Frame> framesField;

		public Si5332PTENVMFileConfigSection(Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design design)
			: base(design)
		{
			this.Frames = new List<Si5332PTENVMFileConfigSection.Frame>();
		}

		/// <summary>
		/// Leaves Design null; this class only reads Frames, PROT0_CTRL, PROT1_CTRL and the fixed
		/// addresses, so it can render without a design.
		/// </summary>
		public Si5332PTENVMFileConfigSection()
			: this(null)
		{
		}

		public int Frame_Number
		{
			get
			{
				return this.frame_numberField;
			}
			set
			{
				this.frame_numberField = value;
			}
		}

		public byte PROT0_CTRL
		{
			get
			{
				return this.prot0_ctrlField;
			}
			set
			{
				this.prot0_ctrlField = value;
			}
		}

		public byte PROT1_CTRL
		{
			get
			{
				return this.prot1_ctrlField;
			}
			set
			{
				this.prot1_ctrlField = value;
			}
		}

		public uint Burn_Control_Start
		{
			get
			{
				return 256;
			}
		}

		/// <summary>
		/// 2560 is the base address of the dumped frame bytes; each data row's address is computed
		/// from it.
		/// </summary>
		public uint Frame_Data_Start
		{
			get
			{
				return 2560;
			}
		}

		public List<Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332PTENVMFileConfigSection.Frame> Frames
		{
			get
			{
				return this.framesField;
			}
			set
			{
				this.framesField = value;
			}
		}

		protected override void Generate_Summary_Section(MGL string_builder)
		{
			// Only bytes 2 and 3 of the converted address are printed.
			byte[] address_bytes = VXK.ZA(this.Frame_Data_Start);
			string_builder.GZ(GFA.ZZ(46012));
			string_builder.GZ(GFA.ZZ(46063), new object[]{
				this.PROT0_CTRL
			});
			string_builder.GZ(GFA.ZZ(46110), new object[]{
				this.PROT1_CTRL
			});
			string_builder.GZ(GFA.ZZ(46157), new object[]{
				address_bytes[2],
				address_bytes[3]
			});
			string_builder.GZ(GFA.ZZ(46250));
			string_builder.OZ(GFA.ZZ(46285));
			// With no frames, a 0 and a message are written and the frame count line is skipped.
			if (!this.Frames.Any<Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332PTENVMFileConfigSection.Frame>())
			{
				string_builder.GZ(0);
				string_builder.GZ(GFA.ZZ(46338));
				return;
			}
			Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332PTENVMFileConfigSection.Frame frame = this.Frames.Last<Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332PTENVMFileConfigSection.Frame>();
			using (List<Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332PTENVMFileConfigSection.Frame>.Enumerator enumerator = this.Frames.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332PTENVMFileConfigSection.Frame current = enumerator.Current;
					// Each frame's ECC_LEN bytes go on one line, with a separator after every
					// frame except the last, which ends the line instead.
					string_builder.OZ(VXK.LA(current.ECC_LEN.ToArray()));
					// This is a reference comparison with the last list element, so only that
					// instance is treated as last.
					if (current == frame)
					{
						string_builder.GZ();
					}
					else
					{
						string_builder.OZ(GFA.ZZ(46387));
					}
				}
			}
			string_builder.GZ(GFA.ZZ(46392), new object[]{
				this.Frames.Count
			});
		}

		protected override void Generate_Data_Section(MGL string_builder)
		{
			byte[] address_bytes = VXK.ZA(this.Frame_Data_Start);
			string_builder.GZ(GFA.ZZ(46443), new object[]{
				this.PROT0_CTRL,
				this.PROT1_CTRL,
				address_bytes[2],
				address_bytes[3]
			});
			string_builder.GZ(GFA.ZZ(46579));
			if (!this.Frames.Any<Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332PTENVMFileConfigSection.Frame>())
			{
				return;
			}
			// All frames are flattened into one byte stream, so row boundaries do not follow frame
			// boundaries.
			List<byte> frame_bytes = new List<byte>();
			using (List<Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332PTENVMFileConfigSection.Frame>.Enumerator enumerator = this.Frames.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332PTENVMFileConfigSection.Frame current = enumerator.Current;
					frame_bytes.AddRange(current.ECC_LEN);
					using (List<byte>.Enumerator enumerator2 = current.Data.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							byte data_byte = enumerator2.Current;
							frame_bytes.Add(data_byte);
						}
					}
					frame_bytes.AddRange(current.ECC_PAR);
				}
			}
			// Two zero bytes always end the stream, so data_bytes is never empty once a frame
			// exists.
			frame_bytes.Add(0);
			frame_bytes.Add(0);
			byte[] data_bytes = frame_bytes.ToArray();
			uint line_number = 0u;
			byte[] line_address = null;
			int i = 0;
			// Bytes are written 16 per row. Example: 18 frame bytes plus the 2 trailing zeros make
			// 20 bytes, giving a row of 16 at 2560 and a row of 4 at 2576.
			while (i < data_bytes.Length)
			{
				// A row address is written at the start of each row, at 2560 + 16 × row index.
				if (i % 16 == 0)
				{
					line_address = VXK.ZA(this.Frame_Data_Start + line_number * 16u);
					string_builder.OZ(GFA.ZZ(46690), new object[]{
						line_address[2],
						line_address[3]
					});
					line_number += 1u;
				}
				string_builder.OZ(GFA.ZZ(46713), new object[]{
					data_bytes[i]
				});
				// An extra separator follows the eighth byte of each row, splitting it into two
				// groups of eight.
				if (i % 16 == 7)
				{
					string_builder.OZ(GFA.ZZ(46726));
				}
				// Ending the line on the final byte closes a short last row that never reaches
				// position 15.
				if (i % 16 == 15 || i == data_bytes.Length - 1)
				{
					string_builder.GZ();
				}
				i++;
			}
		}
	}

	public class Si5332PTENVMFileXoscCalSection : Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332PTENVMFileSection
	{
		private RationalFraction xosc_frequency_;
		private byte cmin_;
		private byte cmax_;

		/// <summary>
		/// Getter-only override: the inherited setter still stores a value, but this getter returns
		/// a fixed string and ignores it.
		/// </summary>
		public override string Name
		{
			get
			{
				return GFA.ZZ(46731);
			}
		}

		public RationalFraction Xosc_Frequency
		{
			get
			{
				return this.xosc_frequency_;
			}
			set
			{
				this.xosc_frequency_ = value;
			}
		}

		public byte Cmin
		{
			get
			{
				return this.cmin_;
			}
			set
			{
				this.cmin_ = value;
			}
		}

		public byte Cmax
		{
			get
			{
				return this.cmax_;
			}
			set
			{
				this.cmax_ = value;
			}
		}

		public Si5332PTENVMFileXoscCalSection(Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design design)
			: base(design)
		{
			// The frequency comes from a named input of the design, or of its first profile as the
			// property name states.
			this.Xosc_Frequency = Design.Meta.Design_Or_First_Profile.Config.Inputs[GFA.ZZ(38890)].Frequency;

			if (Design.Config.Misc.Crystal_Package_Selection == Com.ValmeRix.Timing.Device.Si5332.Data.Si5332PackageSelection.Internal_50M_Crystal)
			{
				// For the internal 50 MHz crystal package, construction throws when LA holds for
				// the input frequency against 50,000,000.
				if (RationalFraction.LA(Xosc_Frequency, RationalFraction.OA(50000000.0)))
				{
					throw new Exception(GFA.ZZ(46986));
				}
			}

			// For one OPN grade the frequency is scaled by a part-specific factor. For example, 50
			// MHz with Si5332V or Si5332W becomes 50,000,350 Hz (× 1.000007), and with Si5332X
			// becomes 50,000,500 Hz (× 1.00001). Other parts are left unchanged.
			if (Design.OPN_Grade == GFA.ZZ(47130))
			{
				if (Design.Part_ID == PartID.Si5332V || Design.Part_ID == PartID.Si5332W)
				{
					Xosc_Frequency = RationalFraction.MZ(Xosc_Frequency, RationalFraction.OA(1.000007));
				}
				else if (Design.Part_ID == PartID.Si5332X)
				{
					Xosc_Frequency = RationalFraction.MZ(Xosc_Frequency, RationalFraction.OA(1.00001));
				}
			}

			// Fixed bounds of 0 and 36, written by both the summary and the data output.
			Cmin = 0;
			Cmax = 36;
		}

		protected override void Generate_Summary_Section(MGL string_builder)
		{
			// Divides by 1,000,000 before formatting, so the text is in MHz with 3 as the
			// precision argument.
			string frequency_text = RationalFraction.HZ(Xosc_Frequency, RationalFraction.OA(1000000)).IF(3, true);
			string_builder.GZ(GFA.ZZ(46746) + Xosc_Frequency.ToFreqString(RationalFraction.FormatMode.Auto, RationalFraction.HOL.Hz, 16), new object[]{
				frequency_text
			});
			string_builder.GZ(GFA.ZZ(46803), new object[]{
				GFA.ZZ(39899),
				this.Cmin
			});
			string_builder.GZ(GFA.ZZ(46842), new object[]{
				GFA.ZZ(39899),
				this.Cmax
			});
		}

		protected override void Generate_Data_Section(MGL string_builder)
		{
			// The exact fraction is narrowed to double and then to float, so precision beyond
			// single precision is lost. The four bytes are written in the array order returned by
			// the conversion.
			byte[] float_bytes = VXK.KA(Convert.ToSingle((double)RationalFraction.GA(Xosc_Frequency)));
			string_builder.GZ(GFA.ZZ(46881), new object[]{
				float_bytes[0],
				float_bytes[1],
				float_bytes[2],
				float_bytes[3]
			});
			string_builder.GZ(GFA.ZZ(46940), new object[]{
				this.Cmin
			});
			string_builder.GZ(GFA.ZZ(46963), new object[]{
				this.Cmax
			});
		}
	}

	public class Si5332PTENVMFileVcoCalSection : Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332PTENVMFileSection
	{
		private RationalFraction vco_frequency_;

		public override string Name
		{
			get
			{
				return GFA.ZZ(47133);
			}
			// Assignments are discarded, so Name always returns the fixed string.
			set
			{
			}
		}

		public RationalFraction Vco_Frequency
		{
			get
			{
				return this.vco_frequency_;
			}
			set
			{
				this.vco_frequency_ = value;
			}
		}

		public Si5332PTENVMFileVcoCalSection(Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design design)
			: base(design)
		{
			// Without a plan, Vco_Frequency keeps its default and both outputs then use that
			// value.
			if (base.Design.Plan == null)
			{
				return;
			}
			this.Vco_Frequency = base.Design.Plan.Fvco;
		}

		protected override void Generate_Summary_Section(MGL string_builder)
		{
			// The summary shows twice Fvco divided by 10^9, the same doubled value the data
			// section encodes.
			string frequency_text = RationalFraction.HZ(RationalFraction.MZ(Vco_Frequency, RationalFraction.OA(2)), RationalFraction.OA(1000000000)).IF(3, true);
			string_builder.GZ(GFA.ZZ(47146), new object[]{
				frequency_text
			});
		}

		protected override void Generate_Data_Section(MGL string_builder)
		{
			// Fvco is doubled before the float conversion, matching the factor of 2 in the
			// summary.
			byte[] float_bytes = VXK.KA(Convert.ToSingle((double)RationalFraction.GA(Vco_Frequency) * 2d));
			string_builder.GZ(GFA.ZZ(46881), new object[]{
				float_bytes[0],
				float_bytes[1],
				float_bytes[2],
				float_bytes[3]
			});
		}
	}
}
