using System.Linq;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>
    /// The popup editor of the input clocks' enables (Si538xInputClockEnablePopupEdit): a check box per input
    /// clock, each writing its enable into the dictionary. An index of -1 lists every input, else only that one.
    /// </summary>
    public class Si538xInputClockEnableControl : UserControl
    {
        private readonly StackPanel Panel_Enables = new StackPanel();

        public Si538xInputClockEnableControl()
        {
            Content = Panel_Enables;
        }

        public void Bind(Si538xDesign design, int index, ClockEnableDictionary enables)
        {
            Panel_Enables.Children.Clear();
            var names = enables.Keys.ToList();
            for (int i = 0; i < names.Count; i++)
            {
                if (index != -1 && index != i)
                    continue;
                var name = names[i];
                var check = new CheckBox { Content = name, IsChecked = enables[name] };
                check.Checked += (sender, e) => enables[name] = true;
                check.Unchecked += (sender, e) => enables[name] = false;
                Panel_Enables.Children.Add(check);
            }
        }
    }
}
