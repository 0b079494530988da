/*
 * Models named clocks and the lists that hold them, built from name lists. Clock carries a name, a
 * position index and a flag for leaving it out of counts. ClockList.Construct makes each clock
 * through the overridable Default factory, numbers the clocks 0, 1, 2 in argument order, appends
 * them, and then caches Names from the whole list. ClockInputList builds from plain names or from
 * existing inputs. ClockOutputList takes alternating name and driver-index arguments and stamps
 * each driver index on after Construct has created the outputs.
 */
using Com.ValmeRix.Timing.Misc;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Com.ValmeRix.Timing.Device
{
	#region CLASSES

	#region CLASS CLOCK
	public class Clock
	{
		/// <summary>
		/// Static shortcut that returns DateStamp's current time string, so callers do not need the
		/// Misc namespace.
		/// </summary>
		public static string Now_String() { return DateStamp.Now_String(); }

		private string name;
		private int index;
		private bool excluded;

		public                              Clock()
			{}

		public string                       Name
												{ get { return name; } internal set { name = value; } }
		public int                          Index
												{ get { return index; } internal set { index = value; } }
		public bool                         Exclude_From_Count
												{ get { return excluded; } set { excluded = value; } }
	}
	#endregion

	#region CLASS CLOCKLIST
	[Serializable]
	public class ClockList<TClock> : PelsaRel<TClock> where TClock : Clock, new()
	{
		#region MAIN
		protected                   ClockList() {}
		protected                   ClockList(params string[] clock_names) { Construct(clock_names); }
		/// <summary>
		/// Hides the base indexer so that a string looks up a clock by exact Name through Find,
		/// while integer indexing still comes from the base list.
		/// </summary>
		public new TClock           this[string clock_name]
										{ get { return Find(clock_name); } }
		public string[]             Names
										{ get; protected set; }
		public TClock               Find(string clock_name) { return Find(cdf => cdf.Name == clock_name); }
		/// <summary>
		/// Factory that Construct calls once per name; subclasses can override it to build clocks
		/// with extra setup, but the result should carry the given name.
		/// </summary>
		protected virtual TClock    Default(string name)
			{ return new TClock { Name = name }; }
		#endregion

		#region BACKING SYSTEM
		/// <summary>
		/// After the base F fills the clone, the clone gets a reference to this list's Names array,
		/// so both lists share one array.
		/// </summary>
		protected override void		F(A.IXK mode, IList<TClock> clone)
		{
			base.F (mode, clone);
			(clone as ClockList<TClock>).Names = Names;
		}
		#endregion

		#region CONSTRUCTOR HELPER METHODS
		protected void              Construct(params string[] clock_names)
		{
			int index = 0;
			foreach(string name in clock_names)
			{
				TClock clock = Default(name);
				// Post-increment gives the first clock index 0, then 1, and so on; names "A", "B"
				// give indexes 0 and 1.
				clock.Index = index ++;
				Add(clock);
			}
			// Names is rebuilt from every item now in the list, not only from the names passed in,
			// so it stays in list order.
			Names = this.Select(clock => clock.Name).ToArray();
		}
		#endregion
	}
	#endregion

	#region CLOCK INPUT
	public class ClockInput : Clock
	{
		public                              ClockInput() {}
		public                              ClockInput(string name, int index)
			{ Name = name; Index = index; }
	}
	public class ClockInputList : ClockList<ClockInput>
	{
		internal                    ClockInputList() {}
		public                      ClockInputList(params string[] clock_names) : base(clock_names) {}
		public                      ClockInputList(IEnumerable<ClockInput> inputs)
		{ AddRange(inputs); Names = this.Select(cdf => cdf.Name).ToArray(); }
	}
	#endregion

	#region CLOCK OUTPUT
	public class ClockOutput : Clock
	{
		private int driver_index;
		public                              ClockOutput() {}
		public int                          Driver_Index
												{ get { return driver_index; } internal set { driver_index = value; } }
		/// <summary>
		/// Display label built from the index, e.g. Driver_Index 3 gives "Driver 3".
		/// </summary>
		public string                       Driver_Name { get { return "Driver " + Driver_Index; } }
	}
	public class ClockOutputList : ClockList<ClockOutput>
	{
		internal                    ClockOutputList() {}
		public                      ClockOutputList(params object[] output_names_and_driver_indexes)
		{
			// Arguments must come in name/index pairs, so an odd count is rejected before any
			// casting is done.
			if(output_names_and_driver_indexes.Count() % 2 != 0)
				throw new Exception("The X in './Device_ClkInst_Devices/cs_ClockDevice_Common.cs ClockOutputList(params object[] output_names_and_driver_indexes)' can not be odd");
			List<string> output_names = new List<string>();
			List<int> driver_indexes = new List<int>();
			for(int i=0; i<output_names_and_driver_indexes.Length; i+=2)
			{
				output_names.Add((string)output_names_and_driver_indexes[i]);
				// Each even slot must be a string and each odd slot an int, otherwise the cast
				// throws; ("CLK0", 2, "CLK1", 5) gives names CLK0, CLK1 and driver indexes 2, 5.
				driver_indexes.Add((int)(output_names_and_driver_indexes[i+1]));
			}
			Construct(output_names.ToArray());
			// Construct has added the outputs in the same order as driver_indexes, so position i
			// pairs each output with its own driver index.
			for(int i=0; i<Length; i++)
				this[i].Driver_Index = driver_indexes[i];
		}
		public int                  Driver_Index(string output_name)
		{
			ClockOutput o = this[output_name];
			if(o == null) { throw new BradeVanException("Can not find driver index for output '{0}'!", output_name); }
			return o.Driver_Index;
		}
		public int                  Driver_Index(int output_index)
		{
			if(output_index >= Length)
				{ throw new BradeVanException("Can not find driver index for index {0}", output_index); }
			return this[output_index].Driver_Index;
		}
	}
	#endregion

	#endregion
}
