namespace A
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using Com.ValmeRix.Timing.Device.Si5332.Data;
    
    
    /// <summary>
    /// DOA
    /// </summary>
    internal class DOA : UserControl, System.Windows.Markup.IComponentConnector
    {
        private Si5332Design design;

        internal System.Windows.Controls.Grid rootGrid;
        internal Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox mainGroupBox;
        internal System.Windows.Controls.TextBlock headerText;
        internal I2CAddressBitsControl pinPanel;
        internal System.Windows.Controls.TextBlock pinNameText;
        internal System.Windows.Controls.TextBlock noteText;
        internal PartNameView settingsPanel;
        internal Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox secondGroupBox;
        private bool _contentLoaded;




        public DOA()
        {
            this.InitializeComponent();
        }




        public void IZ(Si5332Design design)
        {
            this.design = design;
            pinPanel.Bind(design);
            settingsPanel.Bind(design);
            this.design.Config.Misc.Add_PropertyChanged_Weak_Handler(Misc_Config_PropertyChanged);
            UpdateDoaText();
        }




        void Misc_Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == SIA.ZZ(7337))
            {
                UpdateDoaText();
            }
        }




        void UpdateDoaText()
        {
            if (design.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.S5332B)
            {
                headerText.Text = headerText.Text.Replace(SIA.ZZ(7358), SIA.ZZ(7371));
                noteText.Text = noteText.Text.Replace(SIA.ZZ(7358), SIA.ZZ(7371));
            }
            else
            {
                headerText.Text = headerText.Text.Replace(SIA.ZZ(7358), SIA.ZZ(1529));
                noteText.Text = noteText.Text.Replace(SIA.ZZ(7358), SIA.ZZ(1529));
            }
            var config = design.Config.Misc.Input_Pins.FirstOrDefault(m => m.Control_Function_Selection == Si5332PinControlledSelection.DOA);
            if (config == null)
            {
                pinNameText.Text = SIA.ZZ(7384);
                return;
            }
            pinNameText.Text = SIA.ZZ(7451) + config.Name;
        }




        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(SIA.ZZ(7510), System.UriKind.Relative);


            #line 1 "..\..\..\..\..\..\..\SiApp\src\Design\Device\Si5332\DOA.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);


            #line default
            #line hidden
        }




        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }




        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.rootGrid = ((System.Windows.Controls.Grid)(target));
                    return;
                case 2:
                    this.mainGroupBox = ((Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox)(target));
                    return;
                case 3:
                    this.headerText = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 4:
                    this.pinPanel = ((I2CAddressBitsControl)(target));
                    return;
                case 5:
                    this.pinNameText = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 6:
                    this.noteText = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 7:
                    this.settingsPanel = ((PartNameView)(target));
                    return;
                case 8:
                    this.secondGroupBox = ((Com.ValmeRix.Timing.WPF.Controls.CustomGroupBox)(target));
                    return;
            }
            this._contentLoaded = true;
        }
    }
}
