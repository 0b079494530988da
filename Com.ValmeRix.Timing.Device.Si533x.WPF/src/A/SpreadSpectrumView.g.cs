#pragma warning disable 1591

using System.Linq;

namespace A {
    
    
    internal class SpreadSpectrumView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        private Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign design;

        internal System.Windows.Controls.Grid layoutRoot;

        internal Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox inputGroupBox;

        internal A.SpreadSpectrumOutputsPopup clockInput;

        internal Com.ValmeRix.Timing.WPF.Controls.SpinEditControl profileSpinEdit;

        internal Com.ValmeRix.Timing.WPF.Controls.SpinEditControl defaultSpinEdit;

        internal System.Windows.Controls.TextBlock modulationRateText;

        internal System.Windows.Documents.Run modulationRateRun;

        internal Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox deviceGroupBox;

        internal System.Windows.Controls.Grid deviceGrid;

        internal System.Windows.Controls.ColumnDefinition column0;

        internal System.Windows.Controls.ColumnDefinition column1;

        internal System.Windows.Controls.ColumnDefinition column2;

        internal System.Windows.Controls.ColumnDefinition column3;

        internal System.Windows.Controls.ColumnDefinition column4;

        internal Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox partGroupBox;

        internal System.Windows.Documents.Run partIdRun;

        private bool _contentLoaded;

        
        public SpreadSpectrumView() {
            this.InitializeComponent();
        }

        public void Bind_Design(Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign design) {
            Com.ValmeRix.Timing.Device.WPF.Misc.TimingUIUtils.Bind_Clock_Controls(design, layoutRoot);
            this.design = design;
            partIdRun.Text = partIdRun.Text.Replace(QUA.ZZ(1893), ((Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xPartFamilyService, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xConfig, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesignMeta, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegisterMap, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xRegmapRevision, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xDeviceRevision, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xField, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xPart, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegmapSetting, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegmapRegister>)(design)).Part_ID.ToString());
            this.clockInput.Bind(this.design, 0);
            this.profileSpinEdit.Bind((object)((System.Collections.ObjectModel.Collection<Com.ValmeRix.Timing.Device.Si533x.Data.Si533xProfile>)(((Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xPartFamilyService, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xConfig, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesignMeta, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegisterMap, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xRegmapRevision, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xDeviceRevision, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xField, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xPart, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegmapSetting, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegmapRegister>)(this.design)).Config.Misc.Profiles))[0], QUA.ZZ(1912));
            foreach (Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockOutputConfig output in ((System.Collections.ObjectModel.Collection<Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockOutputConfig>)(((Com.ValmeRix.Timing.Device.Data.DesignConfig<Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockInputConfigList, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockOutputConfigList>)(((Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xPartFamilyService, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xConfig, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesignMeta, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegisterMap, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xRegmapRevision, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xDeviceRevision, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xField, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xPart, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegmapSetting, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegmapRegister>)(this.design)).Config)).Outputs))) {
                ((Com.ValmeRix.Timing.Misc.NotifyPropertyChanged)(output)).Add_PropertyChanged_Weak_Handler(new System.EventHandler<System.ComponentModel.PropertyChangedEventArgs>(this.Output_PropertyChanged));
            }
            this.UpdateSpreadSpectrum();
        }
        
        private void Output_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if ((e.PropertyName == QUA.ZZ(1961))) {
                this.UpdateSpreadSpectrum();
            }
        }
        
        private void UpdateSpreadSpectrum() {
            if (((Com.ValmeRix.Timing.Misc.ObservableItemList<Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockOutputConfig>)(((Com.ValmeRix.Timing.Device.Data.DesignConfig<Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockInputConfigList, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockOutputConfigList>)(((Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xPartFamilyService, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xConfig, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesignMeta, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegisterMap, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xRegmapRevision, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xDeviceRevision, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xField, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xPart, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegmapSetting, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegmapRegister>)(this.design)).Config)).Outputs)).Items.Any(item => item.SS_NVM_Enabled)) {
                ((System.Windows.UIElement)this.profileSpinEdit).Visibility = System.Windows.Visibility.Visible;
                this.modulationRateText.Visibility = this.Visibility;
                ((System.Windows.UIElement)this.defaultSpinEdit).Visibility = System.Windows.Visibility.Collapsed;
                Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockOutputConfig output = ((Com.ValmeRix.Timing.Misc.ObservableItemList<Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockOutputConfig>)(((Com.ValmeRix.Timing.Device.Data.DesignConfig<Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockInputConfigList, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockOutputConfigList>)(((Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xPartFamilyService, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xConfig, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesignMeta, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegisterMap, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xRegmapRevision, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xDeviceRevision, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xField, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xPart, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegmapSetting, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegmapRegister>)(this.design)).Config)).Outputs)).Items.FirstOrDefault(item => ((((Com.ValmeRix.Timing.Device.Data.ClockConfig)(item)).Mode != Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Disabled) && (item.SS_NVM_Enabled == true)));
                if ((output != null)) {
                    this.modulationRateRun.Text = HYL.GZ(QUA.ZZ(1990), new object[] {
                                output.SS_NVM_Modulation_Rate});
                }
            }
            else {
                ((System.Windows.UIElement)this.profileSpinEdit).Visibility = System.Windows.Visibility.Collapsed;
                this.modulationRateText.Visibility = System.Windows.Visibility.Collapsed;
                ((System.Windows.UIElement)this.defaultSpinEdit).Visibility = System.Windows.Visibility.Visible;
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (this._contentLoaded)
				return;
            this._contentLoaded = true;
			
			System.Uri resourceLocater = new System.Uri(QUA.ZZ(2003), System.UriKind.Relative);
			System.Windows.Application.LoadComponent(this, resourceLocater);
		}

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId) {
            case 1:
                this.layoutRoot = ((System.Windows.Controls.Grid)(target));
                return;
            case 2:
                this.inputGroupBox = ((Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox)(target));
                return;
            case 3:
                this.clockInput = ((A.SpreadSpectrumOutputsPopup)(target));
                return;
            case 4:
                this.profileSpinEdit = ((Com.ValmeRix.Timing.WPF.Controls.SpinEditControl)(target));
                return;
            case 5:
                this.defaultSpinEdit = ((Com.ValmeRix.Timing.WPF.Controls.SpinEditControl)(target));
                return;
            case 6:
                this.modulationRateText = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 7:
                this.modulationRateRun = ((System.Windows.Documents.Run)(target));
                return;
            case 8:
                this.deviceGroupBox = ((Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox)(target));
                return;
            case 9:
                this.deviceGrid = ((System.Windows.Controls.Grid)(target));
                return;
            case 10:
                this.column0 = ((System.Windows.Controls.ColumnDefinition)(target));
                return;
            case 11:
                this.column1 = ((System.Windows.Controls.ColumnDefinition)(target));
                return;
            case 12:
                this.column2 = ((System.Windows.Controls.ColumnDefinition)(target));
                return;
            case 13:
                this.column3 = ((System.Windows.Controls.ColumnDefinition)(target));
                return;
            case 14:
                this.column4 = ((System.Windows.Controls.ColumnDefinition)(target));
                return;
            case 15:
                this.partGroupBox = ((Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox)(target));
                return;
            case 16:
                this.partIdRun = ((System.Windows.Documents.Run)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
