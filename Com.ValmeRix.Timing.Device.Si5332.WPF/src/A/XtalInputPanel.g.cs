#pragma warning disable 1591

namespace A {
    
    
    /// <summary>
    /// EOA_XGA
    /// </summary>
    internal partial class XtalInputPanel : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        internal System.Windows.Controls.Grid mainGrid;
        internal Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox inputsGroupBox;
        internal VGA inputXaControl;
        internal VGA inputXbControl;
        internal Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox infoGroupBox;
        internal System.Windows.Documents.Run captionInfoRun;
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
            System.Uri resourceLocater = new System.Uri("/Com.ValmeRix.Timing.Device.Si5332.WPF;component/eoa_xga.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\eoa_xga.xaml"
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
            this.inputsGroupBox = ((Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox)(target));
            return;
            case 3:
            this.inputXaControl = ((VGA)(target));
            return;
            case 4:
            this.inputXbControl = ((VGA)(target));
            return;
            case 5:
            this.infoGroupBox = ((Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox)(target));
            return;
            case 6:
            this.captionInfoRun = ((System.Windows.Documents.Run)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
