/*
 * Hosts the EVB tool buttons for a device API and a GUI helper. FINC and FDEC send fixed-step
 * commands through a newly built firmware API, and phase readout opens a modeless window, reusing
 * one that is already registered. The whole control is enabled only while the helper reports the
 * DUT identification state as Known. That check reruns on Bind and on every
 * Set_DUT_Identification_State call, and each run rebinds the pulse box. Bind must run before any
 * handler, because each handler reads m_API or m_GUIHelper.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.Threading.Tasks;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.Generic
{
    /// <summary>
    /// Interaction logic for Si55xxEVBToolsControl.xaml
    /// </summary>
    public partial class Si55xxEVBToolsControl : System.Windows.Controls.UserControl, ISetDUTIdentificationState
    {
        private IDUTEVBDeviceAPI m_API;
        private IEVBGUIHelper m_GUIHelper;

        /// <summary>
        /// Lets the phase readout button bring back a registered window instead of opening another
        /// one.
        /// </summary>
        private readonly ModelessWindowTracker<Internal.Si55xxPhaseReadoutWindow> m_PhaseReadoutWindowTracker = new ModelessWindowTracker<Internal.Si55xxPhaseReadoutWindow>();

        public Si55xxEVBToolsControl()
        {
            this.InitializeComponent();
        }

        public Si55xxEVBToolsControl(IEVBGUIHelper helper, IDUTEVBDeviceAPI api)
            : this()
        {
            Bind(helper, api);
        }

        public void Bind(IEVBGUIHelper helper, IDUTEVBDeviceAPI api)
        {
            m_GUIHelper = helper;
            m_API = api;

            Enable_Devices();
        }

        public Task Set_DUT_Identification_State(DUTIdentificationState state)
        {
            // The state argument is not used; Enable_Devices reads the current state from the GUI
            // helper instead.
            Enable_Devices();

            return UIUtils.WPF_Task();
        }

        private void Button_FINC_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Run_And_Catch(() => FWAPI().FIXED_STEP_FINC(), "a FINC operation");
        }

        private void Button_FDEC_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Run_And_Catch(() => FWAPI().FIXED_STEP_FDEC(), "a FDEC operation");
        }

        private void Button_PHASE_READOUT_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!m_PhaseReadoutWindowTracker.Show_If_Registered())
            {
                var window = new Internal.Si55xxPhaseReadoutWindow(m_API, FWAPI())
                {
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                };
                window.Show();
                // Registered after Show so that a later click finds it through Show_If_Registered,
                // which returns false when no window is registered.
                m_PhaseReadoutWindowTracker.Register(window);
            }
        }

        private void Enable_Devices()
        {
            // Pulse_Box gets a new firmware API each time the state is Known. Otherwise it keeps
            // any earlier binding, but the disabled control blocks its button.
            if (m_GUIHelper.DUT_Identification_State == DUTIdentificationState.Known)
            {
                Pulse_Box.Bind(FWAPI());
            }

            this.IsEnabled = (m_GUIHelper.DUT_Identification_State == DUTIdentificationState.Known);
        }

        /// <summary>
        /// Shows any exception from the action in a dialog whose title includes action_name, for
        /// example "a FINC operation", so a failed command does not escape the click handler.
        /// </summary>
        private void Run_And_Catch(Action action, string action_name)
        {
            try
            {
                action();
            }
            catch (Exception exc)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(exc, "Encountered a problem while performing " + action_name, "");
            }
        }

        /// <summary>
        /// Builds a new Si55xxFWAPI on every call from the EVB's MSPI driver. m_API must be an
        /// Si55xxAPI whose EVB is an ICommonEVB1; otherwise the casts, or the null returned by
        /// "as", make this throw.
        /// </summary>
        private Si55xxFWAPI FWAPI()
        {
            return new Si55xxFWAPI((MCUDeviceDriverBase)((ICommonEVB1)(m_API as Si55xxAPI).EVB).MSPI);
        }
    }
}
