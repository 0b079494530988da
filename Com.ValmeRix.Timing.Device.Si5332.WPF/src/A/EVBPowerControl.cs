namespace A
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using Com.ValmeRix.Timing.Device;
    using Com.ValmeRix.Timing.Device.API;
    using Com.ValmeRix.Timing.Device.Common1.API;
    using Com.ValmeRix.Timing.Device.Common1.IO;
    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.Si5332.Data;
    using Com.ValmeRix.Timing.Device.Si5332.IO;
    using Com.ValmeRix.Timing.Device.Si5332.Misc;
    using Com.ValmeRix.Timing.Device.WPF;
    using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
    using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
    using Com.ValmeRix.Timing.WPF;
    using Com.ValmeRix.Timing.WPF.Controls;
    using Com.ValmeRix.Timing.WPF.Misc;

    internal class EVBPowerControl : Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls.EVBUserControl, System.Windows.Markup.IComponentConnector
    {

        private Com.ValmeRix.Timing.Device.Common1.API.ICommonEEVBAPI1 api;
        private System.Collections.Generic.List<RegulatorControl> regulatorControls;

        public EVBPowerControl()
        {
            this.InitializeComponent();
            this.Unloaded += new System.Windows.RoutedEventHandler(this.Handle_Unloaded);
        }

        public EVBPowerControl(Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332API deviceAPI) :
                this()
        {
            this.API = deviceAPI;
            this.regulatorControls = new System.Collections.Generic.List<RegulatorControl>();
            foreach (Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB.RegulatorID regulatorID in deviceAPI.CEVB.Regulators)
            {
                RegulatorControl control = new RegulatorControl();
                control.Regulator_ID = regulatorID;
                control.Initialize(deviceAPI);
                this.StackPanel_Regulators.Children.Add(control);
                this.regulatorControls.Add(control);
            }
            if (((Com.ValmeRix.Timing.Device.Common1.IO.CommonCEVB1WithTables<Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB, Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design, Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB.InfoTables, Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB.BoardInfo, Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB.I2CDevice, Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB.RegulatorID, Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB.RegulatorVoltageID, Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB.RegulatorInfo, Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB.RegulatorInfoDictionary, Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB.VoltageMuxChannel, Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB.VoltageMuxInfo, Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB.MCUSignalID, Com.ValmeRix.Timing.Device.Si5332.IO.Si5332PinID, Com.ValmeRix.Timing.Device.Si5332.IO.Si5332DUTSignal, Com.ValmeRix.Timing.Device.Si5332.IO.Si5332DUTSignalDictionary>)deviceAPI.CEVB).Board.Package_Type != Com.ValmeRix.Timing.Device.Si5332.Data.Si5332PackageSelection.Package_Pins_48)
            {
                this.Grid_Compare_Power.Visibility = System.Windows.Visibility.Collapsed;
            }

        }

        public Com.ValmeRix.Timing.Device.Common1.API.ICommonEEVBAPI1 API
        {
            get
            {
                return this.api;
            }
            private set
            {
                this.api = value;
            }
        }

        public Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc.IEVBGUI EVB_GUI
        {
            get
            {
                return Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc.EVBGUIs.Find((Com.ValmeRix.Timing.Device.API.IDUTEVBDeviceAPI)this.API);
            }
        }

        private void Handle_Unloaded(object sender, System.Windows.RoutedEventArgs args)
        {
            foreach(RegulatorControl control in Com.ValmeRix.Timing.WPF.Misc.UIUtils.Find_Controls<RegulatorControl>(this))
            {
                control.Shutdown();
            }
        }

        private async void Button_Read_All_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            await this.Read_All();
        }

        private async void Button_Compare_Est_Power_To_Actual_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            await this.EVB_GUI.Compare_Estimated_To_Actual_Power(this);
        }

        public async System.Threading.Tasks.Task Read_All()
        {
            double totalCurrent = 0;
            double totalPower = 0;
            foreach (RegulatorControl control in this.regulatorControls)
            {
                Com.ValmeRix.Timing.Device.IO.RegulatorMeasurement measurement = await control.Read_Measurement(true);
                if (measurement != null)
                {
                    totalCurrent += measurement.Current;
                    totalPower += measurement.Power;
                }
            }
            this.Label_Total_Current.Value_Double = totalCurrent;
            this.Label_Total_Power.Value_Double = totalPower;
        }

        #region XAML supplement

        private bool contentLoaded = false;
        internal System.Windows.Controls.StackPanel StackPanel_Regulators;
        internal Com.ValmeRix.Timing.WPF.Controls.NumericWithUnitsLabel Label_Total_Current;
        internal Com.ValmeRix.Timing.WPF.Controls.NumericWithUnitsLabel Label_Total_Power;
        internal System.Windows.Controls.Button Button_Read_All;
        internal System.Windows.Controls.Grid Grid_Compare_Power;
        internal System.Windows.Controls.Button Button_Compare_Power;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocator = new System.Uri("/Com.ValmeRix.Timing.Device.Si5332.WPF;component/gui/user%20controls/ela.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.StackPanel_Regulators = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 2:
                    this.Label_Total_Current = ((Com.ValmeRix.Timing.WPF.Controls.NumericWithUnitsLabel)(target));
                    return;
                case 3:
                    this.Label_Total_Power = ((Com.ValmeRix.Timing.WPF.Controls.NumericWithUnitsLabel)(target));
                    return;
                case 4:
                    this.Button_Read_All = ((System.Windows.Controls.Button)(target));
                    this.Button_Read_All.Click += new System.Windows.RoutedEventHandler(this.Button_Read_All_Click);
                    return;
                case 5:
                    this.Grid_Compare_Power = ((System.Windows.Controls.Grid)(target));
                    return;
                case 6:
                    this.Button_Compare_Power = ((System.Windows.Controls.Button)(target));
                    this.Button_Compare_Power.Click += new System.Windows.RoutedEventHandler(this.Button_Compare_Est_Power_To_Actual_Click);
                    return;
            }
            this.contentLoaded = true;
        }

        #endregion

    }

}
