namespace A
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using Com.ValmeRix.Timing.Device.Si5332.Data;
    using Com.ValmeRix.Timing.WPF.Misc;
    
    
    /// <summary>
    /// TOA
    /// </summary>
    internal class TOA : UserControl, System.Windows.Markup.IComponentConnector
    {
        private Si5332Design design;

        internal System.Windows.Controls.Grid rootGrid;
        internal Com.ValmeRix.Timing.WPF.Controls.RadioButtonWithTextWrap pkg7x5Option;
        internal Com.ValmeRix.Timing.WPF.Controls.RadioButtonWithTextWrap pkg5x3Option;
        internal Com.ValmeRix.Timing.WPF.Controls.RadioButtonWithTextWrap pkg5x3UFlipOption;
        internal Com.ValmeRix.Timing.WPF.Controls.SiCheckEdit firstFeatureCheck;
        internal Com.ValmeRix.Timing.WPF.Controls.SiCheckEdit secondFeatureCheck;
        private bool _contentLoaded;

        public TOA()
        {
            this.InitializeComponent();
            UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(this, OnLockedFeatureEnableChanged);
        }

        public void RZ(Si5332Design design)
        {
            this.design = design;

            pkg7x5Option.Bind(this.design.Config.Misc, SIA.ZZ(7686), Si5332PackageSelection.Pkg7x5);
            pkg5x3Option.Bind(this.design.Config.Misc, SIA.ZZ(7686), Si5332PackageSelection.Pkg5x3_2);
            pkg5x3UFlipOption.Bind(this.design.Config.Misc, SIA.ZZ(7686), Si5332PackageSelection.Pkg5x3_2UFlip);
            firstFeatureCheck.Bind(this.design.Config.Misc, SIA.ZZ(7737));
            secondFeatureCheck.Bind(this.design.Config.Misc, SIA.ZZ(7770));

            if (this.design.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.S5331A)
            {
                pkg5x3Option.Visibility = Visibility.Collapsed;
            }
            else if (this.design.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.S5332B)
            {
                pkg7x5Option.Text1 = this.design.Part_Name_Ungraded + SIA.ZZ(7819);
                pkg5x3Option.Text1 = this.design.Part_Name_Ungraded + SIA.ZZ(7854);
            }
            else
            {
                pkg7x5Option.Text1 = this.design.Part_Name_Ungraded + SIA.ZZ(7911);
                pkg5x3Option.Text1 = this.design.Part_Name_Ungraded + SIA.ZZ(7978);
                pkg5x3UFlipOption.Text1 = this.design.Part_Name_Ungraded + SIA.ZZ(8081);
            }

            pkg5x3UFlipOption.Visibility = this.design.Meta.Supports_Embedded_Crystal == true ? Visibility.Visible : Visibility.Collapsed;

            Action updateInputNeeded = delegate
            {
                pkg5x3UFlipOption.Input_Needed = pkg5x3Option.Input_Needed = pkg7x5Option.Input_Needed = design.Config.Misc.Crystal_Package_Selection == default(Si5332PackageSelection);
            };

            design.Config.Misc.PropertyChanged += delegate
            {
                updateInputNeeded();
            };

            updateInputNeeded();
            UpdateLockedFeatures();
        }


        void UpdateLockedFeatures()
        {
            if (ZRL.CZ(WXK.AZ))
            {
                firstFeatureCheck.Visibility = Visibility.Visible;
                firstFeatureCheck.IsEnabled = true;
                secondFeatureCheck.Visibility = Visibility.Visible;
                secondFeatureCheck.IsEnabled = true;
                return;
            }
            firstFeatureCheck.Visibility = Visibility.Collapsed;
            secondFeatureCheck.Visibility = Visibility.Collapsed;
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(SIA.ZZ(8174), System.UriKind.Relative);


            #line 1 "..\..\..\..\..\..\..\SiApp\src\Design\Device\Si5332\TOA.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);


            #line default
            #line hidden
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
                    this.pkg7x5Option = ((Com.ValmeRix.Timing.WPF.Controls.RadioButtonWithTextWrap)(target));
                    return;
                case 3:
                    this.pkg5x3Option = ((Com.ValmeRix.Timing.WPF.Controls.RadioButtonWithTextWrap)(target));
                    return;
                case 4:
                    this.pkg5x3UFlipOption = ((Com.ValmeRix.Timing.WPF.Controls.RadioButtonWithTextWrap)(target));
                    return;
                case 5:
                    this.firstFeatureCheck = ((Com.ValmeRix.Timing.WPF.Controls.SiCheckEdit)(target));
                    return;
                case 6:
                    this.secondFeatureCheck = ((Com.ValmeRix.Timing.WPF.Controls.SiCheckEdit)(target));
                    return;
            }
            this._contentLoaded = true;
        }

        void OnLockedFeatureEnableChanged(ZRL.VBL feature)
        {
            UpdateLockedFeatures();
        }
    }
}
