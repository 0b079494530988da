/*
 * Immutable record of one die variant: its identifier, revision, process target, comment and PTE
 * VCO frequency bounds, all set once by the constructor and exposed as readonly fields.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
	#region Si538xDieVariantInfo
	public class Si538xDieVariantInfo
	{
		public readonly Si538xDieVariant ID;
		public readonly Si538xDieRevision Revision;

		public readonly Si538xDieProcessTarget Process;
		public readonly string Comment;

		public readonly double PTE_Fvco_Min;
		public readonly double PTE_Fvco_Max;

		public Si538xDieVariantInfo(Si538xDieVariant id, Si538xDieRevision rev, Si538xDieProcessTarget process, string comment, double fvco_min, double fvco_max)
		{
			this.ID = id;
			this.Revision = rev;
			this.Process = process;
			this.Comment = comment;
			this.PTE_Fvco_Min = fvco_min;
			this.PTE_Fvco_Max = fvco_max;
		}

	}
	#endregion

}
