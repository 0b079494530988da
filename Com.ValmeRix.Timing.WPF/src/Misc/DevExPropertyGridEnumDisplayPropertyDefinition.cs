/*
 * Property grid definition registered for Enum with extended type matching. It shows enum
 * properties as a combo box of the values from EnumHelper, with the text not editable.
 */
namespace Com.ValmeRix.Timing.WPF.Misc {
	using DevExpress.Xpf.Core;
	using DevExpress.Xpf.Editors.Settings;
	using DevExpress.Xpf.PropertyGrid;
	using System;

	public class DevExPropertyGridEnumDisplayPropertyDefinition : PropertyDefinition {

		public DevExPropertyGridEnumDisplayPropertyDefinition() {
			Type = typeof(Enum);
			TypeMatchMode = TypeMatchMode.Extended;
			
		}

		protected override void MergeDefaultProperties(RowData data) {
			base.MergeDefaultProperties(data);

			// Settings are replaced only when the row's value type is itself an enum; other rows
			// keep the base defaults.
			if (data.ValueType.IsEnum == true) {
				var settings = new ComboBoxEditSettings() {
					ItemsSource = EnumHelper.GetEnumSource(data.ValueType),
					IsTextEditable = false
				};

				EditSettings = settings;
			}
		}
	}
}
