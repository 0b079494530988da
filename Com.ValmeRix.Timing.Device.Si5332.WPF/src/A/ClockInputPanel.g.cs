#pragma warning disable 1591

namespace A {
    
    
    /// <summary>
    /// POA_XGA
    /// </summary>
    public partial class ClockInputPanel : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        internal System.Windows.Controls.Grid mainGrid;
        internal System.Windows.Controls.Grid inputGrid;
        internal System.Windows.Controls.ColumnDefinition column0;
        internal System.Windows.Controls.ColumnDefinition column1;
        internal System.Windows.Controls.ColumnDefinition column2;
        internal System.Windows.Controls.ColumnDefinition column3;
        internal System.Windows.Controls.ColumnDefinition column4;
        internal System.Windows.Controls.ColumnDefinition column5;
        internal System.Windows.Controls.ColumnDefinition column6;
        internal System.Windows.Controls.ColumnDefinition column7;
        internal System.Windows.Controls.ColumnDefinition column8;
        internal Com.ValmeRix.Timing.WPF.Controls.HelpTooltipControl frequencyRangeHelp;
        internal System.Windows.Controls.Label label1;
        internal Com.ValmeRix.Timing.Device.Si5332.WPF.Si5332ClockInputTypeEditor clockInputModeControl;
        internal Com.ValmeRix.Timing.Device.WPF.Controls.ClockFrequencyControl xtalControl;
        internal InputFrequencyControl inputFrequencyControl;
        internal System.Windows.Controls.Label label2;
        internal System.Windows.Controls.Label label3;
        internal System.Windows.Controls.ContentControl settingsControl1;
        internal System.Windows.Controls.ContentControl settingsControl2;
        internal InputFrequencyControl frequencyControl2;
        internal BallCountText ballCountControl;
        internal BallCountText ballCountNAControl;
        internal System.Windows.Documents.Run partInfoRun;
        internal System.Windows.Documents.Run inputLineTitleRun;
        internal ChipOutputsView designInfoControl;
        private bool _contentLoaded;
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Com.ValmeRix.Timing.Device.Si5332.WPF;component/poa_xga.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\poa_xga.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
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
            this.mainGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.inputGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.column0 = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 4:
            this.column1 = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 5:
            this.column2 = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 6:
            this.column3 = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 7:
            this.column4 = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 8:
            this.column5 = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 9:
            this.column6 = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 10:
            this.column7 = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 11:
            this.column8 = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 12:
            this.frequencyRangeHelp = ((Com.ValmeRix.Timing.WPF.Controls.HelpTooltipControl)(target));
            return;
            case 13:
            this.label1 = ((System.Windows.Controls.Label)(target));
            return;
            case 14:
            this.clockInputModeControl = ((Com.ValmeRix.Timing.Device.Si5332.WPF.Si5332ClockInputTypeEditor)(target));
            return;
            case 15:
            this.xtalControl = ((Com.ValmeRix.Timing.Device.WPF.Controls.ClockFrequencyControl)(target));
            return;
            case 16:
            this.inputFrequencyControl = ((InputFrequencyControl)(target));
            return;
            case 17:
            this.label2 = ((System.Windows.Controls.Label)(target));
            return;
            case 18:
            this.label3 = ((System.Windows.Controls.Label)(target));
            return;
            case 19:
            this.settingsControl1 = ((System.Windows.Controls.ContentControl)(target));
            return;
            case 20:
            this.settingsControl2 = ((System.Windows.Controls.ContentControl)(target));
            return;
            case 21:
            this.frequencyControl2 = ((InputFrequencyControl)(target));
            return;
            case 22:
            this.ballCountControl = ((BallCountText)(target));
            return;
            case 23:
            this.ballCountNAControl = ((BallCountText)(target));
            return;
            case 24:
            this.partInfoRun = ((System.Windows.Documents.Run)(target));
            return;
            case 25:
            this.inputLineTitleRun = ((System.Windows.Documents.Run)(target));
            return;
            case 26:
            this.designInfoControl = ((ChipOutputsView)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
