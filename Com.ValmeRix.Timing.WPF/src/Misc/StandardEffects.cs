/*
 * Keeps a static table of shared effects keyed by EffectID and applies or clears an effect on any
 * number of controls. The table is filled once in the static constructor.
 */
namespace Com.ValmeRix.Timing.WPF.Misc
{
	using System.Collections.Generic;
	using System.Windows.Controls;
	using System.Windows.Media;
	using System.Windows.Media.Effects;

	public class StandardEffects
	{
		public enum EffectID
		{
			Input_Needed

		}

		static StandardEffects()
		{
			Effects = new Dictionary<EffectID, Effect>();

			// A blur of 7 with zero shadow depth puts the shadow straight under the control, so it
			// shows as an even yellow glow on all sides.
			Effects[EffectID.Input_Needed] = new DropShadowEffect()
			{
				BlurRadius = 7
				, ShadowDepth = 0
				, Color = Brushes.Yellow.Color
			};
		}

		public static Dictionary<EffectID, Effect> Effects
		{
			get;
			private set;
		}

		/// <summary>
		/// An id missing from the table throws KeyNotFoundException. Every control receives the
		/// same Effect instance.
		/// </summary>
		public static void Apply(EffectID effect_id, params Control[] controls)
		{
			Apply(Effects[effect_id], controls);
		}

		public static void Apply(Effect effect, params Control[] controls)
		{
			foreach(Control control in controls)
			{
				control.Effect = effect;
			}
		}

		/// <summary>
		/// Clears whatever effect each control has, whether or not it came from this table.
		/// </summary>
		public static void Remove(params Control[] controls)
		{
			foreach(Control control in controls)
			{
				control.Effect = null;
			}
		}
	}
}
