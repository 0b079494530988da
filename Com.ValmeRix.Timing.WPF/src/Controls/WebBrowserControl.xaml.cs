using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using mshtml;
using Com.ValmeRix.Timing.Core.Helpers;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Interaction logic for EmbeddedBrowser.xaml
    /// </summary>
    public partial class WebBrowserControl : UserControl
    {
        public WebBrowserControl()
        {
            InitializeComponent();

            Unloaded += Browser_Unloaded;
        }

        /// <summary>
        /// This is essentially readonly
        /// </summary>
        public WebBrowser Browser { get => Web_Browser; private set { } }

        /// <summary>
        /// the WebBrowser control under the hood creates resources not removed by its own Dispose(), for example, if the object is displayed in a test and then unloaded from e.g. UI tab, it is possible to crash the program. As a result, there is Auto_Dispose_On_Unload member, which should be managed by the test code.
        /// </summary>
        [Description("If true, WebBrowser will call Dispose() when this control is unloaded. Set to false if ")]
        [Category("ValmeRix")]
        public bool Auto_Dispose_On_Unload
        {
            get => (bool)GetValue(Auto_Dispose_On_Unload_Property);
            set => SetValue(Auto_Dispose_On_Unload_Property, value);
        }
        public static DependencyProperty Auto_Dispose_On_Unload_Property = DependencyProperty.Register("Auto_Dispose_On_Unload", typeof(bool), typeof(WebBrowserControl), new FrameworkPropertyMetadata(false));
        #region Public methods

        public void Copy_To_Clipboard()
        {
            try
            {
                // Reads the rendered body through MSHTML. Any failure, such as a missing document,
                // is logged and no copy is made.
                IHTMLElement body = (IHTMLElement)((HTMLDocument)Browser.Document).body;

                // Passes both HTML and plain text, so targets can paste either form.
                UIUtils.Copy_HTML_To_Clipboard(body.outerHTML, body.outerText);
            }
            catch (Exception ex)
            {
                Logs.Log_Info_Event("Exception in {0}", ex.Get_ExMsg());
            }
        }

        #endregion

        #region Private methods

        void Browser_Unloaded(object sender, RoutedEventArgs e)
        {
            if (Auto_Dispose_On_Unload)
            {
                // After disposal the browser cannot be used, so reloading this control will not
                // show content.
                Browser.Dispose();
            }
        }

        #endregion

    }
}
