using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB.Internal;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.WPF.Attach.VT;
using Com.ValmeRix.Timing.WPF.AttFramework;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc.MessageBoxFW;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB
    {
}
