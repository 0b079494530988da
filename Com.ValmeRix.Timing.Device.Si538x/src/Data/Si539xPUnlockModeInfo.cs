/*
 * Pairs a mode with a caption and a description template. Description replaces every
 * "$Part_Name_Graded" in the template with the design's graded part name.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.Data {
	using System;

	public class Si539xPUnlockModeInfo {
		public readonly Si539xPUnlockMode Mode;
		public readonly String Caption;
		public readonly String Description_Template;

		public Si539xPUnlockModeInfo(Si539xPUnlockMode mode, String caption, String description) {
			Mode = mode;
			Caption = caption;
			Description_Template = description;
		}

		public String Description(Si538xDesign design) {
			return Description_Template.Replace("$Part_Name_Graded", design.Part_Name_Graded);
		}
	}
}
