/*
 * Restyles a Shape by setting its Fill to one brush per state. A missing disabled, hover or
 * pressed brush falls back to the normal brush. Setting Fill_Normal or Fill_Disabled re-applies
 * the current state immediately. Fill_Hover and Fill_Pressed are plain fields and only take effect
 * at the next state event.
 */
namespace Com.ValmeRix.Timing.WPF.Misc
{
	using System.Windows.Media;
	using System.Windows.Shapes;

	public class ShapeStateFiller : ElementStateRunner
	{
		private Brush					fill_normal_brush;

		private Brush					fill_disabled_brush;

		public Brush					Fill_Hover;

		public Brush					Fill_Pressed;

		/// <summary>
		/// The base constructor has already refreshed while every brush was null, so Fill was first
		/// set to null. The normal and disabled assignments then refresh again, but hover and
		/// pressed are assigned last without a refresh.
		/// </summary>
		public ShapeStateFiller
			(
				Shape					element
				, Brush					fill_normal
				, Brush					fill_disabled = null
				, Brush					fill_hover = null
				, Brush					fill_pressed = null
			)
			: base(element)
		{
			Fill_Normal = fill_normal;

			Fill_Disabled = fill_disabled;

			Fill_Hover = fill_hover;

			Fill_Pressed = fill_pressed;
		}

		public ShapeStateFiller(Shape element) : base(element)
		{
			// *NOP*
		}

		/******************************************************************/

		public Brush Fill_Normal
		{
			get
			{
				return fill_normal_brush;
			}
			set
			{
				fill_normal_brush = value;
				Refresh();
			}
		}

		public Brush Fill_Disabled
		{
			get
			{
				return fill_disabled_brush;
			}
			set
			{
				fill_disabled_brush = value;
				Refresh();
			}
		}

		/*****************************************************************/

		private Shape					Target_Shape
		{
			get
			{
				return (Shape)Element;
			}
		}

		/******************************************************************/

		protected override void Normal()
		{
			Target_Shape.Fill = Fill_Normal;
		}

		protected override void Disabled()
		{
			// Example: with fill_disabled left null, a disabled shape shows the normal brush.
			Target_Shape.Fill = Fill_Disabled ?? Fill_Normal;
		}

		protected override void Hover()
		{
			Target_Shape.Fill = Fill_Hover ?? Fill_Normal;
		}

		protected override void Pressed()
		{
			Target_Shape.Fill = Fill_Pressed ?? Fill_Normal;
		}
	}
}
