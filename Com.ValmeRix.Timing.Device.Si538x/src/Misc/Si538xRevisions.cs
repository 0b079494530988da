/*
 * Maps between the revision identifiers of Si538x parts using two fixed tables. Each Die_Revs row
 * ties a generation and die revision to a device revision and a register-map revision, and every
 * lookup method searches that list. The PartID overloads first resolve the part's generation
 * through Si538xGlobals.Parts, then call the generation-based overload. Die_Variants lists die
 * variants per die revision and process target.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
	using System.Collections.Generic;
	using System.Linq;
	using Com.ValmeRix.Timing.Device;
	using Com.ValmeRix.Timing.Device.Misc;
	public class Si538xRevisions
	{
		/// <summary>
		/// Row order matters: lookups returning a register-map or device revision take the first
		/// match, while lookups returning a die revision take the last. First-generation device
		/// revision A appears with dies A0 and A1, and die C0 appears in both generations.
		/// </summary>
		public readonly List<Si538xDieRevisionInfo> Die_Revs = new List<Si538xDieRevisionInfo>()
		{
			new Si538xDieRevisionInfo(Si538xGenerationID.Unknown, Si538xDieRevision.Unknown, Si538xDeviceRevision.Unknown, Si538xRegmapRevision.A),
			new Si538xDieRevisionInfo(Si538xGenerationID.First, Si538xDieRevision.A0, Si538xDeviceRevision.A, Si538xRegmapRevision.A),
			new Si538xDieRevisionInfo(Si538xGenerationID.First, Si538xDieRevision.A1, Si538xDeviceRevision.A, Si538xRegmapRevision.A),
			new Si538xDieRevisionInfo(Si538xGenerationID.First, Si538xDieRevision.A2, Si538xDeviceRevision.B, Si538xRegmapRevision.A),
			new Si538xDieRevisionInfo(Si538xGenerationID.First, Si538xDieRevision.B0, Si538xDeviceRevision.C, Si538xRegmapRevision.B),
			new Si538xDieRevisionInfo(Si538xGenerationID.First, Si538xDieRevision.B1, Si538xDeviceRevision.D, Si538xRegmapRevision.B),
			new Si538xDieRevisionInfo(Si538xGenerationID.First, Si538xDieRevision.C0, Si538xDeviceRevision.E, Si538xRegmapRevision.C),
			new Si538xDieRevisionInfo(Si538xGenerationID.Second, Si538xDieRevision.C0, Si538xDeviceRevision.A, Si538xRegmapRevision.C)
		};

		/// <summary>
		/// Each row names a variant, its die revision, its process target, a note (empty or a
		/// reference string) and two numbers. In every row the first number is below the second.
		/// </summary>
		public readonly List<Si538xDieVariantInfo> Die_Variants = new List<Si538xDieVariantInfo>()
		{
			new Si538xDieVariantInfo(Si538xDieVariant.A2V1, Si538xDieRevision.A2, Si538xDieProcessTarget.TTTT, "", 13160000000.0, 14400000000.0),
			new Si538xDieVariantInfo(Si538xDieVariant.A2V1ffTT, Si538xDieRevision.A2, Si538xDieProcessTarget.ffTT, "See CDCERevSi538xVC551DieVariantList Rev_A0", 13600000000.0, 14800000000.0),
			new Si538xDieVariantInfo(Si538xDieVariant.B0V0, Si538xDieRevision.B0, Si538xDieProcessTarget.TTTT, "", 13400000000.0, 14500000000.0),
			new Si538xDieVariantInfo(Si538xDieVariant.B0V0ffTT, Si538xDieRevision.B0, Si538xDieProcessTarget.ffTT, "See CDCERevSi538xVC551DieVariantList Rev_A0", 13580000000.0, 14800000000.0),
			new Si538xDieVariantInfo(Si538xDieVariant.B0V2, Si538xDieRevision.B0, Si538xDieProcessTarget.TTTT, "See CDCERevSi538xVC551DieVariantList Rev_A0", 12380000000.0, 14300000000.0),
			new Si538xDieVariantInfo(Si538xDieVariant.B1V0, Si538xDieRevision.B1, Si538xDieProcessTarget.TTTT, "", 13160000000.0, 14400000000.0),
			new Si538xDieVariantInfo(Si538xDieVariant.B1V0ffTT, Si538xDieRevision.B1, Si538xDieProcessTarget.ffTT, "See CDCERevSi538xVC551DieVariantList Rev_A0", 13300000000.0, 14750000000.0),
			new Si538xDieVariantInfo(Si538xDieVariant.B1V2, Si538xDieRevision.B1, Si538xDieProcessTarget.TTTT, "See CDCERevSi538xVC551DieVariantList Rev_A0", 12300000000.0, 14350000000.0),
			new Si538xDieVariantInfo(Si538xDieVariant.C0V0, Si538xDieRevision.C0, Si538xDieProcessTarget.TTTT, "", 13160000000.0, 14400000000.0),
			new Si538xDieVariantInfo(Si538xDieVariant.C0V2, Si538xDieRevision.C0, Si538xDieProcessTarget.TTTT, "See CDCERevSi538xVC551DieVariantList Rev_A0", 12300000000.0, 14350000000.0),
			new Si538xDieVariantInfo(Si538xDieVariant.C0V8, Si538xDieRevision.C0, Si538xDieProcessTarget.ffTT, "See CDCERevSi538xVC551DieVariantList Rev_A0", 13200000000.0, 14750000000.0)
		};

		public Si538xRegmapRevision Regmap_Rev(Si538xGenerationID gen, Si538xDeviceRevision device_rev)
		{
			// For example, Regmap_Rev(First, device A) finds the A0 row and returns A. A pair with
			// no row also falls back to register map A.
			Si538xDieRevisionInfo val = Die_Revs.FirstOrDefault<Si538xDieRevisionInfo>((Si538xDieRevisionInfo x) => x.Gen == gen && x.Device_Rev == device_rev);
			if (val != null)
			{
				return val.Regmap_Rev;
			}
			return Si538xRegmapRevision.A;
		}

		public Si538xRegmapRevision Regmap_Rev(Si538xDieRevision die_rev)
		{
			// Without a generation, die C0 matches the first-generation row first. Both C0 rows
			// give register map C, so the result is the same either way.
			Si538xDieRevisionInfo val = Die_Revs.FirstOrDefault<Si538xDieRevisionInfo>((Si538xDieRevisionInfo x) => x.Die_Rev == die_rev);
			if (val != null)
			{
				return val.Regmap_Rev;
			}
			return Si538xRegmapRevision.A;
		}

		public Si538xDeviceRevision Device_Rev(Si538xGenerationID gen, Si538xDieRevision die_rev)
		{
			Si538xDieRevisionInfo val = Die_Revs.FirstOrDefault<Si538xDieRevisionInfo>((Si538xDieRevisionInfo x) => x.Gen == gen && x.Die_Rev == die_rev);
			if (val != null)
			{
				return val.Device_Rev;
			}
			// An unmatched pair, such as Second with die A0, yields Unknown.
			return Si538xDeviceRevision.Unknown;
		}

		public Si538xDeviceRevision Device_Rev(PartID part_id, Si538xDieRevision die_rev)
		{
			// The generation comes from the part's entry, so parts of different generations map
			// the same die to different device revisions: die C0 is device E in First and device A
			// in Second.
			Si538xGenerationID gen = Si538xGlobals.Parts[part_id].Gen_ID;
			return Device_Rev(gen, die_rev);
		}

		public Si538xDieRevision Die_Rev(Si538xGenerationID gen, Si538xDeviceRevision device_rev)
		{
			// FindLast picks the later row for a device revision: Die_Rev(First, device A) returns
			// A1, not A0.
			Si538xDieRevisionInfo val = Die_Revs.FindLast((Si538xDieRevisionInfo x) => x.Gen == gen && x.Device_Rev == device_rev);
			if (val != null)
			{
				return val.Die_Rev;
			}
			return Si538xDieRevision.Unknown;
		}

		public Si538xDieRevision Die_Rev(PartID part_id, Si538xDeviceRevision device_rev)
		{
			Si538xGenerationID gen = Si538xGlobals.Parts[part_id].Gen_ID;
			return Die_Rev(gen, device_rev);
		}

		public Si538xDieRevision Die_Rev(Si538xGenerationID gen, Si538xRegmapRevision regmap_rev)
		{
			// There is no null check here. A pair with no row, such as Second with register map A,
			// makes FindLast return null, and the property access then throws
			// NullReferenceException. Otherwise the last row wins: First with register map A gives
			// A2, and First with register map B gives B1.
			return Die_Revs.FindLast((Si538xDieRevisionInfo x) => x.Gen == gen && x.Regmap_Rev == regmap_rev).Die_Rev;
		}

		public Si538xDieRevision Die_Rev(PartID part_id, Si538xRegmapRevision regmap_rev)
		{
			Si538xGenerationID gen = Si538xGlobals.Parts[part_id].Gen_ID;
			return Die_Rev(gen, regmap_rev);
		}

		public Si538xDeviceRevision Device_Rev(Si538xGenerationID gen, Si538xRegmapRevision regmap_rev)
		{
			// The same last-row rule and the same exception on no match apply: First with register
			// map A gives device B, and First with register map B gives device D.
			return Die_Revs.FindLast((Si538xDieRevisionInfo x) => x.Gen == gen && x.Regmap_Rev == regmap_rev).Device_Rev;
		}

		public Si538xDeviceRevision Device_Rev(PartID part_id, Si538xRegmapRevision regmap_rev)
		{
			Si538xGenerationID gen = Si538xGlobals.Parts[part_id].Gen_ID;
			return Device_Rev(gen, regmap_rev);
		}
	}
}
