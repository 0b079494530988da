using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.WPF.Wizard {
}
