/*
 * A shape state filler preset with the four solid brushes from UIConfig. The first two assignments
 * each refresh the fill immediately.
 */
namespace Com.ValmeRix.Timing.WPF.Misc
{
	using System.Windows.Shapes;

	public class StandardSolidShapeStateFiller : ShapeStateFiller
	{
		public StandardSolidShapeStateFiller(Shape element) : base(element)
		{
			Fill_Normal = UIConfig.Fill_Solid_Normal;

			Fill_Disabled = UIConfig.Fill_Solid_Disabled;

			Fill_Hover = UIConfig.Fill_Solid_Hover;

			Fill_Pressed = UIConfig.Fill_Solid_Pressed;
		}
	}
}
