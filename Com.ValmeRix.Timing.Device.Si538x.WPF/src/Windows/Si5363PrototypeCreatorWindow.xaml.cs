using System;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
    /// <summary>
    /// The internal tools' Si5363 prototype window (opened from the tool launcher) and its saved
    /// settings in the family's preferences. The code states nothing of what the tool does, so its
    /// view is blank and its settings hold nothing.
    /// </summary>
    public partial class Si5363PrototypeCreatorWindow : Window
    {
        public Si5363PrototypeCreatorWindow()
        {
            InitializeComponent();
        }

        [Serializable]
        public class Si5363PrototypeCreatorPrefs : Com.ValmeRix.Timing.Misc.NotifyPropertyChanged
        {
        }
    }
}
