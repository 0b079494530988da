/*
 * Warns the user when outputs that share a supply rail are given different frequencies.
 * Si538xCommonSupplyChecker creates one SharedRailFrequencyWatcher for each shared output group of
 * the design's part. Each watcher subscribes to PropertyChanged on every output config named in
 * its group. On a frequency change, the watcher gathers the group's distinct positive frequencies
 * and shows a warning dialog when there is more than one. Dispose must be called to detach the
 * handlers, because until then the output configs keep the watchers reachable through their
 * events.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Misc
{
    public class Si538xCommonSupplyChecker : IDisposable
    {
        private List<SharedRailFrequencyWatcher> _shared_rail_watchers;

        public Si538xCommonSupplyChecker(Si538xDesign design)
        {
            _shared_rail_watchers = new List<SharedRailFrequencyWatcher>();
            foreach (var shared_rail in design.Part.Shared_Outputs)
            {
                _shared_rail_watchers.Add(new SharedRailFrequencyWatcher(design, shared_rail));
            }
        }

        public void Dispose()
        {
            foreach (var rail in _shared_rail_watchers) rail.Dispose();
        }
    }

    internal class SharedRailFrequencyWatcher : IDisposable
    {
        private Si538xDesign _design;
        private Device.Misc.SharedOutput _shared_rail;
        public SharedRailFrequencyWatcher(Si538xDesign design, Device.Misc.SharedOutput shared_rail)
        {
            _design = design;
            _shared_rail = shared_rail;
            foreach (var name in _shared_rail.All_Names)
            {
                Outputs[name].PropertyChanged += Frequency_PropertyChanged;
            }
        }

        private Si538xDesignClockOutputConfigList Outputs
        { get { return _design.Config.Outputs; } }

        private void Frequency_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only frequency changes start the check; any other property change on an output
            // returns here.
            if (e.PropertyName != ClockFrequency.Frequency_Key) return;
            string name = _shared_rail.All_Names_Formatted;
            string message_1 = YUF.ZZ(25162) + name + YUF.ZZ(25229) + name + YUF.ZZ(25286);
            Dictionary<double, bool> frequencies = new Dictionary<double, bool>();
            foreach (var name_2 in _shared_rail.All_Names)
            {
                var output_config = Outputs[name_2];
                // Outputs at zero or below are skipped, and the dictionary keys merge equal
                // values. So 100, 100 and 0 give one key and no warning, while 100 and 125 give
                // two keys and a warning.
                if (output_config.Frequency_Double > 0)
                {
                    frequencies[output_config.Frequency_Double] = true;
                }
            }
            if (frequencies.Count > 1) Timing.WPF.Windows.MessageWindow.Do_Show_Warning_Dialog(message_1, YUF.ZZ(25570), "");
        }

        public void Dispose()
        {
            foreach (var name in _shared_rail.All_Names)
            {
                Outputs[name].PropertyChanged -= Frequency_PropertyChanged;
            }
        }
    }
}
