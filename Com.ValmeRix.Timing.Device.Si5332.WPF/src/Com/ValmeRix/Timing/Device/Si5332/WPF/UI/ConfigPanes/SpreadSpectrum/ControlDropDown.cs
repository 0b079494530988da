/*
 * A combo box that edits a profile's spread direction, offering three fixed choices and showing a
 * short caption for each.
 */
using Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.UI.ConfigPanes.SpreadSpectrum
{
    class ControlDropDown : ComboEditControl<Si5332SpreadSpectrumDirection>
    {
        public ControlDropDown()
        {

        }

        public void Bind(Si5332SpreadSpectrumProfile profile, string property_name)
        {
            // The array fixes which values can be chosen; None is included so spreading can be
            // switched off.
            Bind(profile, property_name, new Si5332SpreadSpectrumDirection[]{ 
                Si5332SpreadSpectrumDirection.Center_Spread, 
                Si5332SpreadSpectrumDirection.Down_Spread, 
                Si5332SpreadSpectrumDirection.None });
        }

        /// <summary>
        /// Returns the same texts that ControlDisEditControl uses; any value outside the three
        /// known ones shows as an empty string.
        /// </summary>
        protected override string Caption_Fixed(ComboEditCaptionMode mode, Si5332SpreadSpectrumDirection item)
        {
            switch (item)
            {
                case Si5332SpreadSpectrumDirection.None:
                    return "OFF";
                case Si5332SpreadSpectrumDirection.Center_Spread:
                    return "INT9143_C";
                case Si5332SpreadSpectrumDirection.Down_Spread:
                    return "INT9143_D";
                default:
                    return "";
            }
        }
    }
}
