/*
 * Keeps a design's frequency-planner property overrides, each keyed by an enum ID, and offers them
 * through typed methods and through a string-keyed interface that parses the ID and then
 * delegates. Post_Deserialize binds the config to a design and rebuilds the list: it drops a
 * "Planning" entry, lets the subclass declare properties through Update, removes entries with no
 * part IDs and parses stored XML values. Most methods that change the config call Post_Deserialize
 * first, so the list matches the current design before it is read or written. Defaults come from a
 * subclass hook or, failing that, from a solver built for the design.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
    public abstract class FreqPlannerConfig<TDesign, TPropertyID, TOverride, TFreqPlannerConfig> : NotifyPropertyChanged, IFreqPlannerConfig
        where TDesign : ISingleDeviceDesignWithPlan
        where TPropertyID : struct
		where TOverride : FreqPlannerPropertyOverride<TPropertyID>, new()
	{
		/// <summary>
		/// Factory used by Clone: it builds a config bound to the same design, and Clone then fills
		/// it through Import.
		/// </summary>
		protected abstract FreqPlannerConfig<TDesign, TPropertyID, TOverride, 
			TFreqPlannerConfig> Create(TDesign design);

		/// <summary>
		/// Solver values are looked up by the property ID's ToString text.
		/// </summary>
		protected abstract IFreqPlanSolver Create_Solver_For_Actual_Design(TDesign design);

		/// <summary>
		/// Called from Post_Deserialize, which expects this to call Update for each property so
		/// that overrides exist for the design's part.
		/// </summary>
		protected abstract void Define_Properties();

		/// <summary>
		/// Sets neither Overrides nor Design, so Post_Deserialize must bind a design before Has,
		/// Supports or Update give useful results.
		/// </summary>
		public FreqPlannerConfig()
		{

		}

		/// <summary>
		/// Starts with an empty collection, then Post_Deserialize fills it through
		/// Define_Properties.
		/// </summary>
		public FreqPlannerConfig(TDesign design)
		{
			Overrides = new ObservableCollection<TOverride>();
			Post_Deserialize(design);
		}

		public static readonly string Overrides_Key = "Overrides";

		[XmlArrayItem(ElementName = "Override", IsNullable = true)]		
		public ObservableCollection<TOverride> Overrides
        {
            get { return Get_Property<ObservableCollection<TOverride>>(Overrides_Key); }
            set { Set_Property(Overrides_Key, value); }
        }

        [XmlIgnore]
        public TDesign Design { get; private set; }

        /// <summary>
        /// Raised only while Trim_Unused removes entries, so code in the assembly can tell those
        /// removals apart from other changes.
        /// </summary>
        internal int Trimming_Unused { get; private set; }

        /// <summary>
        /// Returns the first entry with this ID, or null; Set_Frac and Clear use the result without
        /// a null check.
        /// </summary>
        public TOverride Override(TPropertyID id)
        {
            return Overrides.FirstOrDefault(WZ => WZ.ID.Equals(id));
        }

		/// <summary>
		/// A disabled override, or one not used by the design's part, falls through to a new solver
		/// built on every call. Any solver exception yields null.
		/// </summary>
		public RationalFraction Get_Frac_Or_Default(TPropertyID id)
		{
			if (Has(id))
			{
				return (Override(id).Value as ClockFrequency).Frequency;
			}
			else
			{
				var solver = Create_Solver_For_Actual_Design(Design);
				try
				{
					return solver.Get_Frac(id.ToString());
				}
				catch
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Requires an override for this ID after the rebuild, because po is used without a null
		/// check.
		/// </summary>
		public void Set_Frac(TPropertyID id, RationalFraction value)
		{
			Post_Deserialize(this.Design);

			var po = Override(id);
			if (po.Value == null)
			{
				po.Value = new ClockFrequency();
			}
			po.Enabled = true;
			(po.Value as ClockFrequency).Frequency = value;
		}

		public void Clear(TPropertyID id)
		{
			Override(id).Enabled = false;
		}

		public bool Has_Any()
		{
			// Counts entries that are enabled and used by the part; with no design bound the
			// answer is false.
			return (Design == null) ? false : Overrides.Count(WZ => (WZ.Enabled) && (WZ.Is_Used(Design.Part_ID))) > 0;
		}

        public bool Has(TPropertyID id)
        {
            return (Design == null) ? false : Overrides.Any(WZ => (WZ.ID.Equals(id)) && (WZ.Enabled) && (WZ.Is_Used(Design.Part_ID)));
        }

        /// <summary>
        /// Unlike Has, Enabled is ignored: this asks only whether the part defines the property.
        /// </summary>
        public bool Supports(TPropertyID id)
        {
            return (Design == null) ? false : Overrides.Any(WZ => (WZ.ID.Equals(id)) && (WZ.Is_Used(Design.Part_ID)));
        }

        /// <summary>
        /// Fills each override's Default without touching its Value or Enabled flag.
        /// </summary>
        public virtual void Update_Defaults()
        {
            Post_Deserialize(this.Design);

			try
			{
                IFreqPlanSolver solver;
                try
                {
                    // The counter is restored in finally even if solver creation throws; the cast
                    // assumes the design implements the internal interface.
                    ++(Design as ISingleDeviceDesignWithPlanInternal).Creating_Solver_To_Fetch_Planner_Config_Defaults;
                    solver = Create_Solver_For_Actual_Design(this.Design);
                }
                finally
                {
                    --(Design as ISingleDeviceDesignWithPlanInternal).Creating_Solver_To_Fetch_Planner_Config_Defaults;
                }

                foreach (var po in Overrides)
				{
					// A failure for one property sets its default to null and moves on, so only
					// Post_Deserialize or solver creation reach the outer catch.
					try
					{
						var default_val_res = Get_Default_Value(po.ID);
						if (default_val_res.Handled)
						{
                            Update_Default(po.ID, default_val_res.Value);
						}
						else
						{
							if (po.Data_Type == FreqPlannerPropertyDataType.Frequency)
							{
								var result = solver.Get_Frac(po.ID.ToString());
								Update_Default(po.ID, new ClockFrequency(result));
							}
							else
							{
								var result = solver.Get_Value(po.ID.ToString());
								Update_Default(po.ID, result);
							}
						}
					}
					catch
					{
						Update_Default(po.ID, null);
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Call to update defaults failed.", ex);
			}
		}

		/// <summary>
		/// Equal when both configs print the same override lines in the same order.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj != null && this.ToString() == obj.ToString();
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			foreach (var ovr in Overrides)
			{
				sb.AppendLine(ovr.ToString());
			}

			return sb.ToString();
		}

		/// <summary>
		/// Only IDs found in both configs are copied; entries only in other are ignored. Cloneable
		/// values are copied so the configs do not share a mutable value.
		/// </summary>
		public void Import(FreqPlannerConfig<TDesign, TPropertyID, TOverride, TFreqPlannerConfig> other)
		{
			Post_Deserialize(this.Design);

			foreach (var po in other.Overrides)
			{
				var this_match = this.Override(po.ID);
				if (this_match != null)
				{
					if (po.Value == null)
					{
						this_match.Value = null;
					}
					else
					{
						if (po.Value is ICloneable)
						{
							this_match.Value = (po.Value as ICloneable).Clone();
						}
						else
						{
							this_match.Value = po.Value;
						}
					}

					this_match.Enabled = po.Enabled;
				}
			}
		}

		public void Import_With_Mapping(FreqPlannerConfig<TDesign, TPropertyID, TOverride, TFreqPlannerConfig> source_config, TPropertyID source_id, TPropertyID dest_id)
		{
			// The value is taken only from an enabled override in the source and only when the
			// destination supports it for its part. Cloneable values are copied so the two configs
			// do not share a mutable value.
			if (source_config.Has(source_id))
			{
				if (this.Supports(dest_id))
				{
					var this_match = this.Override(dest_id);
					var source_value = source_config.Override(source_id).Value;
					this_match.Value = (source_value is ICloneable) ? (source_value as ICloneable).Clone() : source_value;
					this_match.Enabled = true;
				}
			}
		}

		/// <summary>
		/// The copy is rebuilt for this design by Import's Post_Deserialize call, then takes this
		/// config's values and flags.
		/// </summary>
		public FreqPlannerConfig<TDesign, TPropertyID, TOverride, TFreqPlannerConfig> Clone()
		{
			var copy = Create(this.Design);
			copy.Import(this);
			return copy;
		}

		public void Trim_Unused()
		{
			try
			{
				++Trimming_Unused;
				// Iterates a snapshot so that removing entries does not invalidate the
				// enumeration.
				foreach (var cfg in Overrides.ToList())
				{
					if (!cfg.Enabled)
					{
						Overrides.Remove(cfg);
					}
				}
			}
			finally
			{
				--Trimming_Unused;
			}
		}

		public virtual void Post_Deserialize(TDesign design)
        {
            Design = design;

            // Entries are matched by ID text, so this works for any enum that has a member with
            // that name.
            var dupe_plan_id = Overrides.FirstOrDefault(WZ => WZ.ID.ToString() == "Planning");
            if (dupe_plan_id != null)
            {
                Overrides.Remove(dupe_plan_id);
            }

            this.Define_Properties();

			// Removes entries that Update did not claim, such as ones whose parts do not include
			// the design's part.
			foreach (var redundant in Overrides.Where(WZ => WZ.Part_IDs == null).ToList())
			{
				Overrides.Remove(redundant);
			}

			foreach (var po in Overrides)
			{
				// Frequency values are skipped here. For other types, a null Value with XML text
				// is parsed; a parse failure is logged and leaves Value null.
				if ((po.Value == null) && (po.Data_Type != FreqPlannerPropertyDataType.Frequency))
				{
					try
					{
						var helper = (po as IFreqPlannerPropertyOverrideSerializationHelper);
						if (helper.Value_In_Xml != null)
						{
							helper.Value = helper.Parse_Xml_Value(helper.Value_In_Xml);
						}
					}
					catch (Exception ex)
					{
						Log.Error(ex, "Failed to deserialize " + po.ID);
					}
				}
			}
		}

		/// <summary>
		/// Lists every ID in the enum, including ones that have no override for this design.
		/// </summary>
		public IEnumerable<TPropertyID> Override_IDs()
		{
			return EnumFramework.Get_IDs<TPropertyID>();
		}

		/// <summary>
		/// When Handled is true, Update_Defaults uses Value as the default even if it is null.
		/// </summary>
		protected class GetDefaultValueResult
		{
			public bool Handled = false;
			public object Value;
		}

		/// <summary>
		/// The base hook handles nothing, so every default comes from the solver unless a subclass
		/// overrides this.
		/// </summary>
		protected virtual GetDefaultValueResult Get_Default_Value(TPropertyID id)
		{
			return new GetDefaultValueResult() { Handled = false };
		}

		/// <summary>
		/// Acts only when the design's part is listed. For example, with part_ids {A, B} and design
		/// part C, nothing is added and an existing entry keeps its old metadata.
		/// </summary>
		protected void Update(FreqPlannerPropertyDataType type, TPropertyID id, string description, params PartID[] part_ids)
        {
            var item = Override(id);
            if (part_ids.Contains(Design.Part_ID))
            {
                if (item == null)
                {
                    item = new TOverride()
                    {
                        ID = id
                    };

                    Overrides.Add(item);
                }

                item.Data_Type = type;
                item.Description = description;
                item.Part_IDs = part_ids;
            }
        }

        /// <summary>
        /// Assumes an override exists for id; cloneable defaults are copied.
        /// </summary>
        private void Update_Default(TPropertyID id, object val)
        {
            var item = Override(id);
            item.Default = (val is ICloneable) ? (val as ICloneable).Clone() : val;
        }

		protected TPropertyID Parse_ID(string override_property_id)
		{
			return EnumFramework.Parse<TPropertyID>(override_property_id);
		}

		IEnumerable<IFreqPlannerPropertyOverride> IFreqPlannerConfig.Overrides
		{
			get { return (IEnumerable<IFreqPlannerPropertyOverride>)Overrides; }
		}

		ISingleDeviceDesignWithPlan IFreqPlannerConfig.Design
		{
			get { return (ISingleDeviceDesignWithPlan)Design; }
		}

		/// <summary>
		/// String IDs go through Parse_ID; the result is null when no override has that ID.
		/// </summary>
		IFreqPlannerPropertyOverride IFreqPlannerConfig.Override(string id)
		{
			return (IFreqPlannerPropertyOverride)Override(Parse_ID(id));
		}

		RationalFraction IFreqPlannerConfig.Get_Frac_Or_Default(string id)
		{
			return Get_Frac_Or_Default(Parse_ID(id));
		}

		void IFreqPlannerConfig.Set_Frac(string id, RationalFraction value)
		{
			Set_Frac(Parse_ID(id), value);
		}

		void IFreqPlannerConfig.Clear(string id)
		{
			Clear(Parse_ID(id));
		}

		bool IFreqPlannerConfig.Has(string id)
		{
			return Has(Parse_ID(id));
		}

		bool IFreqPlannerConfig.Supports(string id)
		{
			return Supports(Parse_ID(id));
		}

		/// <summary>
		/// Casts other to this generic type, so a config of a different type throws
		/// InvalidCastException.
		/// </summary>
		void IFreqPlannerConfig.Import(IFreqPlannerConfig other)
		{
			Import((FreqPlannerConfig<TDesign, TPropertyID, TOverride, TFreqPlannerConfig>)other);
		}

		void IFreqPlannerConfig.Import_With_Mapping(IFreqPlannerConfig source_config, string source_id, string dest_id)
		{
			Import_With_Mapping((FreqPlannerConfig<TDesign, TPropertyID, TOverride, TFreqPlannerConfig>)source_config, Parse_ID(source_id), Parse_ID(dest_id));
		}

		IFreqPlannerConfig IFreqPlannerConfig.Clone()
		{
			return Clone();
		}
	}
}
