/*
 * Holds the crosstalk-related settings of one clock output (jitter sensitivity, integration
 * bandwidth and its mode, pin anchoring) in the base property store, and computes crosstalk scores
 * against the other outputs of the same design. Compute_Crosstalk hands the victim and all design
 * outputs to Crosstalk.Compute_Crosstalk, which can call back into Describe_Crosstalk for each
 * aggressor/victim pair. Each pair's state and score come from matching small harmonics of the two
 * frequencies against the victim's integration bandwidth. With persist set, the result is cached
 * and stored as state and score. Changes to frequency, bandwidth, mode or sensitivity recompute
 * crosstalk on this and related outputs, but only once every output in the design is anchored to a
 * pin.
 */
using ClockMode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Data
{
	[Serializable]
	public abstract class DesignCrosstalkativeClockOutputConfig<TDesign, TFormat, TPLLID> : DesignClockOutputConfig<TDesign, TFormat, TPLLID>, IDesignCrosstalkativeClockOutputConfig, IDesignClockOutputConfig, ICrosstalkState
		where TDesign : class, ISingleDeviceDesign
		where TFormat : IClockOutputFormat
		where TPLLID : struct
	{
		/// <summary>
		/// Descriptors from the last persisted Compute_Crosstalk call; it is replaced as a whole,
		/// never appended to, and it feeds Crosstalk_Warnings.
		/// </summary>
		protected List<Crosstalk.CrosstalkDescriptor> Cached_Crosstalk_Descriptors;

		protected abstract bool Is_LVCMOS_For_Crosstalk_Check();

		/// <summary>
		/// Parameterless form passes a default design, index 0 and a null name; the real design and
		/// index arrive later through Post_Deserialize.
		/// </summary>
		public DesignCrosstalkativeClockOutputConfig()
			: this(default(TDesign), 0, null)
		{ }

		public DesignCrosstalkativeClockOutputConfig(TDesign design, int index, string name)
			: base(design, index, name)
		{
			// Defaults: Normal sensitivity, Automatic bandwidth, no crosstalk and not anchored, so
			// Are_All_Outputs_Anchored stays false until every output is anchored.
			this.Jitter_Sensitivity = JitterSensitivity.Normal;
			this.Cached_Crosstalk_Descriptors = new List<Crosstalk.CrosstalkDescriptor>();
			this.Put<IntegrationBandwidthMode>(DesignCrosstalkativeClockOutputConfig.Integration_Bandwidth_Mode_Key, IntegrationBandwidthMode.Automatic);
			this.Put<CrosstalkState>(DesignCrosstalkativeClockOutputConfig.Crosstalk_State_Key, CrosstalkState.None);
			this.Anchored_To_Pin = false;
		}

		[XmlIgnore]
		public override RationalFraction Frequency
		{
			get	{ return base.Frequency; }
			set
			{
				base.Frequency = value;
				// Before full instantiation the stored bandwidth is left alone; Post_Deserialize
				// refreshes it once loading is done.
				if (Fully_Instantiated)
					Update_Integration_Bandwidth_When_In_Auto_Mode();
			}
		}

		IClockOutputFormat IDesignClockOutputConfig.Format { get { return Format; } }

		bool IDesignCrosstalkativeClockOutputConfig.Is_LVCMOS { get { return Is_LVCMOS_For_Crosstalk_Check(); } }

		public JitterSensitivity Jitter_Sensitivity
		{
			get { return Get<JitterSensitivity>(DesignCrosstalkativeClockOutputConfig.Jitter_Sensitivity_Key); }
			set	{ Put(DesignCrosstalkativeClockOutputConfig.Jitter_Sensitivity_Key, value); }
		}

		public CrosstalkState Crosstalk_State
		{
			get { return Get<CrosstalkState>(DesignCrosstalkativeClockOutputConfig.Crosstalk_State_Key); }
			// Once fully instantiated the value can be read but not set; later changes go through
			// Set_Crosstalk_State.
			set	
			{
				if(Fully_Instantiated)
					throw new FieldAccessException(string.Format("{0}.{1} is not settable when {0} is fully-instantiated (can get)", GetType().ToString(), DesignCrosstalkativeClockOutputConfig.Crosstalk_State_Key));
				Put(DesignCrosstalkativeClockOutputConfig.Crosstalk_State_Key, value);
			}
		}

		public double Crosstalk_Score
		{
			get { return Get<double>(DesignCrosstalkativeClockOutputConfig.Crosstalk_Score_Key); }
			set
			{
				if (Fully_Instantiated)
					throw new FieldAccessException(string.Format("{0}.{1} is not settable when {0} is fully-instantiated (can get)", GetType().ToString(), DesignCrosstalkativeClockOutputConfig.Crosstalk_Score_Key));
				Put(DesignCrosstalkativeClockOutputConfig.Crosstalk_Score_Key, value);
			}
		}

		public IntegrationBandwidthMode Integration_Bandwidth_Mode
		{
			get { return Get<IntegrationBandwidthMode>(DesignCrosstalkativeClockOutputConfig.Integration_Bandwidth_Mode_Key); }
			set
			{
				Put(DesignCrosstalkativeClockOutputConfig.Integration_Bandwidth_Mode_Key, value);
				if (Fully_Instantiated)
					this.Update_Integration_Bandwidth_When_In_Auto_Mode();
			}
		}

		public RationalFraction Integration_Bandwidth
		{
			get
			{	if(this.Integration_Bandwidth_Mode == IntegrationBandwidthMode.Automatic)
					return TimingUtils.Integration_BW(this.Frequency);
				return Get<RationalFraction>(DesignCrosstalkativeClockOutputConfig.Integration_Bandwidth_Key);
			}
			set
			{
				// While the object is still being built (for example during deserialization) any
				// value is stored; afterwards an explicit value is rejected in Automatic mode.
				if (Fully_Instantiated)
				{
					if(Integration_Bandwidth_Mode == IntegrationBandwidthMode.Automatic)
						throw new InvalidOperationException(string.Format("Cannot assign {1} when {0} is Automatic", DesignCrosstalkativeClockOutputConfig.Integration_Bandwidth_Mode_Key, DesignCrosstalkativeClockOutputConfig.Integration_Bandwidth_Key));
				}
				Put(DesignCrosstalkativeClockOutputConfig.Integration_Bandwidth_Key, value);
			}
		}

		public bool Anchored_To_Pin { get { return base.Get<bool>(DesignCrosstalkativeClockOutputConfig.Anchored_To_Pin_Key); } set { Put(DesignCrosstalkativeClockOutputConfig.Anchored_To_Pin_Key, value); } }

		public IEnumerable<string> Crosstalk_Warnings
		{
			get { return Cached_Crosstalk_Descriptors.Select((d) => d.ToString()); }
		}

		/// <summary>
		/// An output can be relocated only when it is neither anchored to a pin nor a common-supply
		/// output.
		/// </summary>
		public virtual bool Is_Relocatable_Output
		{ get { return !Anchored_To_Pin && !Is_Common_Supply_Output; } }

		/// <summary>
		/// The indicator is hidden in PRI_ALT mode and whenever the frequency is not valid.
		/// </summary>
		public virtual bool Show_Crosstalk_Indicator
		{ get { return Mode != ClockMode.PRI_ALT && Is_Freq_Valid; } }

		/// <returns>true iff transaction complete, i.e., mode is automatic OR new_ibw meets requirement</returns>
		public bool Configure_Integration_Bandwidth(IntegrationBandwidthMode mode, RationalFraction new_ibw)
		{
			var transaction_is_done = false;
			// Automatic mode skips the requirement check; a manual bandwidth is stored only when
			// Validate_Integration_Bandwidth_Meets_Design_Requirement accepts it, and the mode key
			// is written first in both cases.
			bool transaction_cannot_fail = mode == IntegrationBandwidthMode.Automatic;
			if (transaction_cannot_fail || Validate_Integration_Bandwidth_Meets_Design_Requirement(new_ibw))
			{
				Put<IntegrationBandwidthMode>(DesignCrosstalkativeClockOutputConfig.Integration_Bandwidth_Mode_Key, mode);
				if (transaction_cannot_fail)
					Update_Integration_Bandwidth_When_In_Auto_Mode();
				else
					Put<RationalFraction>(DesignCrosstalkativeClockOutputConfig.Integration_Bandwidth_Key, new_ibw);
				transaction_is_done = true;
			}
			return transaction_is_done;
		}

		/// <summary>
		/// Collects into a private list, so caller_collector only receives a copy of the
		/// descriptors. Without persist, neither the cache nor the stored state or score on this
		/// output changes.
		/// </summary>
		public virtual Crosstalk.CrosstalkRollup Compute_Crosstalk(List<Crosstalk.CrosstalkDescriptor> caller_collector, bool persist)
		{
			var local_collector = new List<Crosstalk.CrosstalkDescriptor>();
			// Every design output is passed as context, including this one.
			var res = Do_Compute_Crosstalk(this, ((ISingleDeviceDesign)Design).Config.Outputs.Cast<IDesignCrosstalkativeClockOutputConfig>(), local_collector);
			if (caller_collector != null)
				caller_collector.AddRange(local_collector);
			if (persist)
			{
				Cached_Crosstalk_Descriptors = local_collector;	
				Set_Crosstalk_State(res.Crosstalk_State, res.Total_Score);
			}
			return res;
		}

		protected internal override void Post_Deserialize(TDesign design, int index)
		{
			// The base restores design and index first, so the Frequency read by the bandwidth
			// refresh is already in place.
			base.Post_Deserialize(design, index);				
			Update_Integration_Bandwidth_When_In_Auto_Mode();
		}

		private bool Validate_Integration_Bandwidth_Meets_Design_Requirement(RationalFraction op)
		{
			return true;
		}

		protected virtual Crosstalk.CrosstalkRollup Do_Compute_Crosstalk(IDesignCrosstalkativeClockOutputConfig victim, IEnumerable<IDesignCrosstalkativeClockOutputConfig> context, List<Crosstalk.CrosstalkDescriptor> caller_collector)
		{
			return Crosstalk.Compute_Crosstalk<IDesignCrosstalkativeClockOutputConfig>(victim, context, caller_collector);
		}

		Crosstalk.CrosstalkDescriptor IDesignCrosstalkativeClockOutputConfig.Describe_Crosstalk(IDesignCrosstalkativeClockOutputConfig Z, IDesignCrosstalkativeClockOutputConfig o)
		{ return Describe_Crosstalk(Z, o); }

		/// <summary>
		/// Starts from no crosstalk and a score of 0. When the value built from the two frequencies
		/// has N or D equal to 1, it returns that empty result at once. Otherwise it tries each
		/// coefficient pair (a, b) with a and b from 1 to 4, 16 pairs in all. For every pair that
		/// passes both WA checks, index max(a, b) - 1 selects an entry of Crosstalk_State_To_Score:
		/// its state is OR-ed in and its score is added. For example, pair (3, 2) gives index 2,
		/// which is the third entry. Several matching pairs therefore add up.
		/// </summary>
		protected virtual Crosstalk.CrosstalkDescriptor Describe_Crosstalk(IDesignCrosstalkativeClockOutputConfig aggressor, IDesignCrosstalkativeClockOutputConfig victim)
		{
			var res_state = CrosstalkState.None;
			var res_score = 0.0;
			var ratio = RationalFraction.HZ(aggressor.Frequency, victim.Frequency);
			if (ratio.N == 1 || ratio.D == 1)
				return new Crosstalk.CrosstalkDescriptor(aggressor, victim, res_state, res_score);
			foreach (var coefs_pair in from a in Enumerable.Range(1, 4) from b in Enumerable.Range(1, 4) select new Tuple<int, int>(a, b))
			{
				var comm_victim_freq = RationalFraction.QA(RationalFraction.OA(coefs_pair.Item1), aggressor.Frequency);
				var comm_aggressor_freq = RationalFraction.QA(RationalFraction.OA(coefs_pair.Item2), victim.Frequency);
				var beat_note = RationalFraction.BA(RationalFraction.PZ(comm_victim_freq, comm_aggressor_freq));
				if (RationalFraction.WA(0, beat_note))
				{
					if (RationalFraction.WA(beat_note, victim.Integration_Bandwidth))
					{
						var index = Math.Max(coefs_pair.Item1, coefs_pair.Item2) - 1;
						var change_set = Crosstalk.Crosstalk_State_To_Score.ElementAt(index);
						res_state = res_state | change_set.Key;
						res_score += change_set.Value;
					}
				}
			}
			return new Crosstalk.CrosstalkDescriptor(aggressor, victim, res_state, res_score);
		}

		/// <summary>
		/// Stores the derived bandwidth only in Automatic mode and only when the LA check of
		/// Frequency against null holds; manual values are never overwritten here.
		/// </summary>
		private void Update_Integration_Bandwidth_When_In_Auto_Mode()
		{
			if (this.Integration_Bandwidth_Mode == IntegrationBandwidthMode.Automatic)
			{
				if(RationalFraction.LA(this.Frequency, null))
					Put(DesignCrosstalkativeClockOutputConfig.Integration_Bandwidth_Key, TimingUtils.Integration_BW(this.Frequency));
			}
		}

		public override void OnPropertyChanged(string property)
		{
			// The refresh runs only for these four keys, and only when every output is anchored; a
			// null design or null output list counts as not anchored.
			var refresh_crosstalk = new[] { ClockFrequency.Frequency_Key, DesignCrosstalkativeClockOutputConfig.Integration_Bandwidth_Key, ClockConfig.Mode_Key, DesignCrosstalkativeClockOutputConfig.Jitter_Sensitivity_Key }.Contains(property) && Are_All_Outputs_Anchored(Design);
			if (refresh_crosstalk)
				Compute_Crosstalk(null, true); 
			base.OnPropertyChanged(property);
			if (refresh_crosstalk)
			{
				// The outputs that As_Clock_N returns for this output are then recomputed too;
				// those not of this exact generic type are skipped.
				foreach (var op in Design.Config.Outputs.As_Clock_N(this))
				{
					if (op is DesignCrosstalkativeClockOutputConfig<TDesign, TFormat, TPLLID> cast_op)
						cast_op.Compute_Crosstalk(null, true);
				}
			}
		}

		/// <summary>
		/// Writes straight to the store and so bypasses the Fully_Instantiated guard on the public
		/// setters; the score is written before the state.
		/// </summary>
		protected internal void Set_Crosstalk_State(CrosstalkState state, double score)
		{
			Put<double>(DesignCrosstalkativeClockOutputConfig.Crosstalk_Score_Key, score);
			Put<CrosstalkState>(DesignCrosstalkativeClockOutputConfig.Crosstalk_State_Key, state);
		}

		private static bool Are_All_Outputs_Anchored(ISingleDeviceDesign design)
		{
			return design != null && design.Config.Outputs != null && design.Config.Outputs.Cast<IDesignCrosstalkativeClockOutputConfig>().All((o) => o.Anchored_To_Pin);
		}
	}
}
