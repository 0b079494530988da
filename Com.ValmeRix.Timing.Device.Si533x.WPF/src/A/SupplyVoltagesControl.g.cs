#pragma warning disable 1591

namespace A {
    
    
    internal class SupplyVoltagesControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.Grid layoutRoot;

        internal Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox diagramGroupBox;

        internal A.Si533xInputClocksView inputView;

        internal A.Si533xSupplyOutputsView outputView;

        internal Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox notesGroupBox;

        private bool _contentLoaded;

        public SupplyVoltagesControl() {
            this.InitializeComponent();
        }

        public void Bind_Design(Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign design) {
            this.inputView.Bind_Design(design);
            this.outputView.Bind_Design(design);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (this._contentLoaded) return;
            this._contentLoaded = true;
            var name = QUA.ZZ(2379);
            System.Uri resourceLocater = new System.Uri(name, System.UriKind.Relative);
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
                this.diagramGroupBox = ((Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox)(target));
                return;
            case 3:
                this.inputView = ((A.Si533xInputClocksView)(target));
                return;
            case 4:
                this.outputView = ((A.Si533xSupplyOutputsView)(target));
                return;
            case 5:
                this.notesGroupBox = ((Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
