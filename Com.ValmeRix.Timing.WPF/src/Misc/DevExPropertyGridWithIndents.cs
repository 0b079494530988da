/*
 * Property grid that hides the description area while its search box has focus and restores it
 * when focus leaves. It also swaps in its own view and row containers so rows get a custom indent.
 * The location to restore comes from Description_Location, which falls back to the grid's current
 * ShowDescriptionIn while unset.
 */
namespace Com.ValmeRix.Timing.WPF.Misc {
	using DevExpress.Xpf.PropertyGrid;
	using System.Windows;
	using System.Windows.Controls;

	public class DevExPropertyGridWithIndents : PropertyGridControl {
		DescriptionLocation? _description_location = null;
		public DescriptionLocation? Description_Location { 
			get {
				DescriptionLocation? my_location = _description_location;
				return my_location ?? ShowDescriptionIn;
			}
			set {
				_description_location = value;
			}
		}

		public DevExPropertyGridWithIndents() {
			Loaded += DevExPropertyGridWithIndents_Loaded;
		}

		private void DevExPropertyGridWithIndents_Loaded(object sender, RoutedEventArgs e) {
			SearchControl.GotFocus += SearchControl_GotFocus;
			SearchControl.LostFocus += SearchControl_LostFocus;
		}

		private void SearchControl_LostFocus(object sender, RoutedEventArgs e) {
			ShowDescriptionIn = this.Description_Location.Value;
		}

		private void SearchControl_GotFocus(object sender, RoutedEventArgs e) {
			// Setting the location to None hides descriptions until the search box loses focus.
			ShowDescriptionIn = DescriptionLocation.None;
		}

		protected override PropertyGridView CreatePropertyGridView() {
			return new PropertyGridViewIndent();
		}


		public class PropertyGridViewIndent : PropertyGridView {
			protected override DependencyObject GetContainerForItemOverride() {
				return new RowControlIndent();
			}
		}

		public class RowControlIndent : RowControl {
			protected override void UpdateActualIndent() {
				if (RowData != null) {
					// The indent grows by one expand-button width per nesting level, plus 10 for
					// non-category rows. At level 2 with a 16-wide button, a property row gets
					// 2*16+10 = 42.
					this.ActualIndent = RowData.Level * ExpandButtonWidth + (IsCategory ? 0 : 10 ) ;
				}
			}

		}
	}
}
