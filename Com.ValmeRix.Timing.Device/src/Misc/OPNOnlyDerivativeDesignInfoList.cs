/*
 * Pairs each OPN-only base part with its derivative parts and looks up either side by a linear
 * scan, returning the first entry that matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc
{
	public class OPNOnlyDerivativeDesignInfo
	{
		public readonly PartID Base_Part_ID;
		public readonly PartID[] Derivitive_Part_IDs;

		/// <summary>
		/// The params array must hold at least one derivative; a null or empty array throws
		/// ArgumentException.
		/// </summary>
		public OPNOnlyDerivativeDesignInfo(PartID base_part_id, params PartID[] derivitive_part_ids)
		{
			if (derivitive_part_ids == null || derivitive_part_ids.Length == 0)
				throw new ArgumentException( "No Derivitive Part IDs provided" );
			Base_Part_ID = base_part_id;
			Derivitive_Part_IDs = derivitive_part_ids;
		}
	}

	/// <summary>
	/// A list where related OPN-only devices (e.g. SI0391N08985G) are organized by "base" and "derivative".
	/// </summary>
	public class OPNOnlyDerivativeDesignInfoList: List<OPNOnlyDerivativeDesignInfo>
	{
		public OPNOnlyDerivativeDesignInfoList() : base()
		{}
		/// <summary>
		/// When a part is listed as a derivative under several bases, the entry added earliest
		/// wins. Null means no entry lists it.
		/// </summary>
		public PartID? Find_Base_By_Derivative(PartID derivitive_part_id)
		{
			var info =  this.FirstOrDefault( di => di.Derivitive_Part_IDs.Contains( derivitive_part_id ) );
			return info == null ? (PartID?)null: info.Base_Part_ID;
		}
		/// <summary>
		/// Returns the entry's own array rather than a copy, or an empty sequence when no entry has
		/// that base.
		/// </summary>
		public IEnumerable<PartID> Find_Derivatives_By_Base( PartID base_part_id )
		{
			var info = this.FirstOrDefault( di => di.Base_Part_ID == base_part_id );
			return info == null ? Enumerable.Empty<PartID>() : info.Derivitive_Part_IDs;
		}
	}
}
