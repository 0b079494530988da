using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using static Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPin;

namespace A
{
    public class InputPinsDesign : System.Windows.Controls.UserControl, IComponentConnector
    {
        internal Com.ValmeRix.Timing.WPF.Controls.RadioButtonWithTextWrap strongPullUpRadio;
        internal Com.ValmeRix.Timing.WPF.Controls.RadioButtonWithTextWrap weakPullUpRadio;
        private bool _contentLoaded;

        private RadioButtonWithTextWrapBinder<PinPullMode> pullModeBinder = new RadioButtonWithTextWrapBinder<PinPullMode>();

        public InputPinsDesign()
        {
            InitializeComponent();
            pullModeBinder.Add(strongPullUpRadio, PinPullMode.STRONG_PULL_UP);
            pullModeBinder.Add(weakPullUpRadio, PinPullMode.WEAK_PULL_UP);
        }

        public void BindPin(Si512xIOPin pin, string propertyPath, string title)
        {
            this.pullModeBinder.Bind(pin, propertyPath);
            BindEnabledState(pin);
            this.weakPullUpRadio.IsEnabled = pin.Meta.Pull_Mode_Configurable;
            this.strongPullUpRadio.IsEnabled = pin.Meta.Pull_Mode_Configurable;
        }

        private void BindEnabledState(Si512xIOPin pin)
        {
            Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPin si512xIoPin = pin;
            var binding = new Binding
            {
                Source = si512xIoPin,
                Path = new PropertyPath(XUZ.ZZ(5811)),
                Mode = BindingMode.OneTime
            };
            BindingExpressionBase bindingExpressionBase = BindingOperations.SetBinding(this.strongPullUpRadio,
                UIElement.IsEnabledProperty, binding);
            BindingExpressionBase bindingExpressionBase2 = BindingOperations.SetBinding(this.weakPullUpRadio,
                UIElement.IsEnabledProperty, binding);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            var resourceLocator = new Uri(XUZ.ZZ(5856), UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                this.strongPullUpRadio = (Com.ValmeRix.Timing.WPF.Controls.RadioButtonWithTextWrap)target;
                return;
            }

            if (connectionId == 2)
            {
                weakPullUpRadio = (Com.ValmeRix.Timing.WPF.Controls.RadioButtonWithTextWrap)target;
                return;
            }

            _contentLoaded = true;
        }
    }
}
