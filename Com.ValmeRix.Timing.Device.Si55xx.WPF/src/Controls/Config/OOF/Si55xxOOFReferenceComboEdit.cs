/*
 * A combo box that lists the names of the OOF references the design's metadata supports. It is
 * bound to the Misc config's OOF_Monitoring_Reference_Input. Items are stored as plain names,
 * while their shown captions come from the labels of the matching inputs.
 */
using System.Linq;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Si55xxConfigMisc = Com.ValmeRix.Timing.Device.Si55xx.Data.Si55xxMiscConfig;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.OOF
{
	//***********************************************************************************************************
	// Si55xxOOFReferenceComboEdit
	//***********************************************************************************************************
	public class Si55xxOOFReferenceComboEdit : NoneCaptionedComboEditControl<string>
	{
		#region Fields

		/// <summary>
		/// Kept so Caption_Fixed can look up the input that matches each item.
		/// </summary>
		private Si55xxDesign Design;

		#endregion

		#region Constructors

		public Si55xxOOFReferenceComboEdit()
			: base()
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// May be called again to rebind; the item list is rebuilt from the metadata each time.
		/// </summary>
		public void Bind(Si55xxDesign design)
		{
			Design = design;

			var Supported_OOF_References = Design.Meta.Supported_OOF_References().Select(I => I.Name);

			Bind(Design.Config.Misc, nameof(Si55xxConfigMisc.OOF_Monitoring_Reference_Input), Supported_OOF_References);
		}

		#endregion

		#region NoneCaptionedComboEditControl Overrides

		/// <summary>
		/// Turns a stored name into the matching input's full label. A name that matches no
		/// supported reference is shown as it stands.
		/// </summary>
		protected override string Caption_Fixed(ComboEditCaptionMode mode, string item)
		{
			var Input = Design.Meta.Supported_OOF_References().FirstOrDefault(I => I.Name == item);

			if (Input != null)
			{
				return Input.Label(Si55xxInputConfig.LabelComponent.All);
			}
			else
			{
				return item;
			}
		}

		#endregion
	}
}
