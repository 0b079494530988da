/*
 * Maps a topology drawing state to its stroke colour and gives a fill colour shared by every
 * state.
 */
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows;
using System.Windows.Media;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Topology
{
    public static class Si55xxTopologyUI
    {
        public enum State
        {
            Hover,
            Selected,
            NotSeleced,
        }

        public static Color Color_Stroke(State state)
        {
            switch (state)
            {
                case State.Hover: return Colors.Green;
                case State.Selected: return Color.FromRgb(22, 105, 159);
                case State.NotSeleced: return Colors.DarkGray;
                // An undefined enum value throws instead of returning a colour.
                default: throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Ignores the state and always returns the same light grey.
        /// </summary>
        public static Color Color_Fill(State state)
        {
            return Color.FromRgb(240, 240, 240);
        }
    }
}
