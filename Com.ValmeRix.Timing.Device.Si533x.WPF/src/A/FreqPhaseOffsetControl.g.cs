#pragma warning disable 1591

namespace A {
    
    
    internal class FreqPhaseOffsetControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.Grid layoutRoot;

        internal Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox deviceGroupBox;

        internal System.Windows.Controls.Grid deviceGrid;

        internal System.Windows.Controls.ColumnDefinition column0;

        internal System.Windows.Controls.ColumnDefinition column1;

        internal System.Windows.Controls.ColumnDefinition column2;

        internal System.Windows.Controls.ColumnDefinition column3;

        internal System.Windows.Controls.ColumnDefinition column4;

        internal System.Windows.Controls.ColumnDefinition column5;

        internal System.Windows.Controls.ColumnDefinition column6;

        internal Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox partGroupBox;

        internal System.Windows.Documents.Run partIdRun;

        private bool _contentLoaded;

        public FreqPhaseOffsetControl() {
            this.InitializeComponent();
        }
        
        public void Bind_Design(Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign design) {
            partIdRun.Text = partIdRun.Text.Replace(QUA.ZZ(1893), ((Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xPartFamilyService, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xConfig, Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesignMeta, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegisterMap, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xRegmapRevision, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xDeviceRevision, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xField, Com.ValmeRix.Timing.Device.Si533x.Misc.Si533xPart, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegmapSetting, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xRegmapRegister>)(design)).Part_ID.ToString());
            Com.ValmeRix.Timing.Device.WPF.Misc.TimingUIUtils.Bind_Clock_Controls(design, this.layoutRoot);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (this._contentLoaded)
				return;
            this._contentLoaded = true;
			System.Uri uri = new System.Uri(QUA.ZZ(2205), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, uri);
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
                this.deviceGroupBox = ((Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox)(target));
                return;
            case 3:
                this.deviceGrid = ((System.Windows.Controls.Grid)(target));
                return;
            case 4:
                this.column0 = ((System.Windows.Controls.ColumnDefinition)(target));
                return;
            case 5:
                this.column1 = ((System.Windows.Controls.ColumnDefinition)(target));
                return;
            case 6:
                this.column2 = ((System.Windows.Controls.ColumnDefinition)(target));
                return;
            case 7:
                this.column3 = ((System.Windows.Controls.ColumnDefinition)(target));
                return;
            case 8:
                this.column4 = ((System.Windows.Controls.ColumnDefinition)(target));
                return;
            case 9:
                this.column5 = ((System.Windows.Controls.ColumnDefinition)(target));
                return;
            case 10:
                this.column6 = ((System.Windows.Controls.ColumnDefinition)(target));
                return;
            case 11:
                this.partGroupBox = ((Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox)(target));
                return;
            case 12:
                this.partIdRun = ((System.Windows.Documents.Run)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
