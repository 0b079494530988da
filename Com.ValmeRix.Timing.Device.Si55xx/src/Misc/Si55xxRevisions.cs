/*
 * Translates between the die, device and register-map revision codes of Si55xx parts using one
 * fixed table built in the constructor. Each lookup scans that table for the first or last row
 * that matches the given keys and returns another column of that row. If no row matches, a
 * register-map lookup falls back to revision A, and a die or device lookup returns Unknown.
 * Overloads that take a PartID first find the generation in the global part table and then call
 * the generation-based overload.
 */
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
	public class Si55xxRevisions
	{
		/// <summary>
		/// Row order matters, because lookups that match more than one row take either the first
		/// row or the last one.
		/// </summary>
		public readonly List<Si55xxDieRevisionInfo> Die_Revs;

		public Si55xxRevisions()
		{
			Die_Revs = new List<Si55xxDieRevisionInfo>{
				new Si55xxDieRevisionInfo(Si55xxGenerationID.Unknown, Si55xxDieRevision.Unknown, Si55xxDeviceRevision.Unknown, Si55xxRegmapRevision.A),
				new Si55xxDieRevisionInfo(Si55xxGenerationID.First, Si55xxDieRevision.A0, Si55xxDeviceRevision.Y, Si55xxRegmapRevision.A),
				new Si55xxDieRevisionInfo(Si55xxGenerationID.First, Si55xxDieRevision.A1, Si55xxDeviceRevision.Z, Si55xxRegmapRevision.A),
				new Si55xxDieRevisionInfo(Si55xxGenerationID.First, Si55xxDieRevision.B0, Si55xxDeviceRevision.A, Si55xxRegmapRevision.B)};

		}

		public Si55xxRegmapRevision Regmap_Rev (Si55xxGenerationID gen, Si55xxDeviceRevision device_rev)
		{
			// When nothing matches, this returns A, the same value the Unknown row holds.
			Si55xxDieRevisionInfo die_rev_info = Die_Revs.FirstOrDefault(info => (info.Gen == gen) && (info.Device_Rev == device_rev));
			if (die_rev_info != null) {
				return die_rev_info.Regmap_Rev;
			}
			return Si55xxRegmapRevision.A;
		}

		public Si55xxRegmapRevision Regmap_Rev (Si55xxDieRevision die_rev)
		{
			// Only the die revision is matched, so the generation plays no part here.
			Si55xxDieRevisionInfo die_rev_info = Die_Revs.FirstOrDefault(info => (info.Die_Rev == die_rev));
			if (die_rev_info != null) {
				return die_rev_info.Regmap_Rev;
			}
			return Si55xxRegmapRevision.A;
		}

		public Si55xxDeviceRevision Device_Rev (Si55xxGenerationID gen, Si55xxDieRevision die_rev)
		{
			Si55xxDieRevisionInfo die_rev_info = Die_Revs.FirstOrDefault(info => (info.Gen == gen) && (info.Die_Rev == die_rev));
			if (die_rev_info != null) {
				return die_rev_info.Device_Rev;
			}
			return Si55xxDeviceRevision.Unknown;
		}

		public Si55xxDeviceRevision Device_Rev (PartID part_id, Si55xxDieRevision die_rev)
		{
			// Reads the part's generation from the global part table, then matches on generation
			// and die revision.
			Si55xxGenerationID gen_id = Si55xxGlobals.Parts[part_id].Gen_ID;
			return Device_Rev(gen_id, die_rev);
		}

		public Si55xxDieRevision Die_Rev (Si55xxGenerationID gen, Si55xxDeviceRevision device_rev)
		{
			Si55xxDieRevisionInfo die_rev_info = Die_Revs.FindLast(info => (info.Gen == gen) && (info.Device_Rev == device_rev));
			if (die_rev_info != null) {
				return die_rev_info.Die_Rev;
			}
			return Si55xxDieRevision.Unknown;
		}

		public Si55xxDieRevision Die_Rev (PartID part_id, Si55xxDeviceRevision device_rev)
		{
			Si55xxGenerationID gen_id = Si55xxGlobals.Parts[part_id].Gen_ID;
			return Die_Rev(gen_id, device_rev);
		}

		public Si55xxDieRevision Die_Rev (Si55xxGenerationID gen, Si55xxRegmapRevision regmap_rev)
		{
			// Several rows can match, so the newest one wins: First with A matches A0 and A1, and
			// FindLast returns A1.
			Si55xxDieRevisionInfo die_rev_info = Die_Revs.FindLast(info => (info.Gen == gen) && (info.Regmap_Rev == regmap_rev));
			if (die_rev_info != null) {
				return die_rev_info.Die_Rev;
			}
			return Si55xxDieRevision.Unknown;
		}

		public Si55xxDieRevision Die_Rev (PartID part_id, Si55xxRegmapRevision regmap_rev)
		{
			Si55xxGenerationID gen_id = Si55xxGlobals.Parts[part_id].Gen_ID;
			return Die_Rev(gen_id, regmap_rev);
		}

		public Si55xxDeviceRevision Device_Rev (Si55xxGenerationID gen, Si55xxRegmapRevision regmap_rev)
		{
			// Like the die lookup above, this returns the last match, so First with A gives Z.
			Si55xxDieRevisionInfo die_rev_info = Die_Revs.FindLast(info => (info.Gen == gen) && (info.Regmap_Rev == regmap_rev));
			if (die_rev_info != null) {
				return die_rev_info.Device_Rev;
			}
			return Si55xxDeviceRevision.Unknown;
		}

		public Si55xxDeviceRevision Device_Rev (PartID part_id, Si55xxRegmapRevision regmap_rev)
		{
			Si55xxGenerationID gen_id = Si55xxGlobals.Parts[part_id].Gen_ID;
			return Device_Rev(gen_id, regmap_rev);
		}
	}
}
