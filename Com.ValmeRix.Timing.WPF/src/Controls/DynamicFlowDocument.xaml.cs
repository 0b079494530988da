/*
 * Hosts a read-only FlowDocument view whose content is rebuilt from the Markup string, read as
 * plain text, a XAML fragment or HTML according to Mode. Every rebuild goes through
 * Flow_Doc_Input_Update. That method converts the markup, turns any conversion failure into a text
 * document that shows the error, and copies the control's font settings onto the new document. It
 * then moves the click handler from the previous document's hyperlinks to the new ones. Clicks are
 * offered to HyperlinkClicked subscribers first, and the link is launched only if no subscriber
 * marks it handled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Com.ValmeRix.Timing.WPF.Misc;

using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    public partial class DynamicFlowDocument : UserControl
    {
        /// <summary>
        /// Raised for each hyperlink click before any default launch; a subscriber sets Handled to
        /// stop the URL from being opened.
        /// </summary>
        public event EventHandler<HyperlinkClickedEventArgs> HyperlinkClicked;

        public enum ContentMode { XAML, HTML, Text }

        /// <summary>
        /// A Markup change rebuilds the document at once, at design time and at run time, even
        /// before the control has loaded.
        /// </summary>
        public static DependencyProperty Markup_Property = DependencyProperty.Register("Markup", typeof(string), typeof(DynamicFlowDocument),
            new FrameworkPropertyMetadata("",
                FrameworkPropertyMetadataOptions.None,
                new PropertyChangedCallback((attached_dobj, e) => ((DynamicFlowDocument)attached_dobj).On_Markup_Changed(e))));

        [Category("ValmeRix"), Description("The FlowDocument XAML fragment, HTML, or text to display. See Mode.")]
        public string Markup
        {
            get { return (string)GetValue(Markup_Property); }
            set { SetValue(Markup_Property, value); }
        }

        /// <summary>
        /// Unlike Markup, a Mode change rebuilds only at design time; at run time the new Mode
        /// takes effect on the next Markup change or on Loaded.
        /// </summary>
        public static DependencyProperty Mode_Property = DependencyProperty.Register("Mode", typeof(ContentMode), typeof(DynamicFlowDocument),
            new FrameworkPropertyMetadata(ContentMode.Text,
                FrameworkPropertyMetadataOptions.None,
                new PropertyChangedCallback((attached_dobj, e) => ((DynamicFlowDocument)attached_dobj).On_Mode_Changed(e))));

        [Category("ValmeRix"), Description("Whether Markup accepts XAML, HTML, or Text. See Markup.")]
        public ContentMode Mode
        {
            get { return (ContentMode)GetValue(Mode_Property); }
            set { SetValue(Mode_Property, value); }
        }

        /// <summary>
        /// Stays null until the first rebuild, which happens in the constructor at design time and
        /// otherwise on Loaded or a Markup change.
        /// </summary>
        public FlowDocument Flow_Document { get; private set; }

        /// <summary>
        /// Kept so the next rebuild can detach Hyperlink_Click from links of the document being
        /// replaced.
        /// </summary>
        private IEnumerable<Hyperlink> s_logical_hyperlinks;

        public DynamicFlowDocument()
        {
            InitializeComponent();

            // At design time there is no Loaded to wait for, so the document is built immediately.
            if (UIUtils.Is_Design_Time(this)) { Flow_Doc_Input_Update(); }
            else { Loaded += This_Loaded; }
        }

        #region Helper Methods

        protected void On_Markup_Changed(DependencyPropertyChangedEventArgs e) { Flow_Doc_Input_Update(); }

        protected void On_Mode_Changed(DependencyPropertyChangedEventArgs e) { if (UIUtils.Is_Design_Time(this)) { Flow_Doc_Input_Update(); } }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            var c_args = new HyperlinkClickedEventArgs();
            "The hyperlinked was clicked @s_dbg_hyperlink".ST_DBG(new { s_dbg_hyperlink = e.Source });
            // The cast assumes the routed source is the Hyperlink itself, which holds because the
            // handler is attached only to Hyperlink.Click.
            var hyperlink = (Hyperlink)e.Source;
            c_args.Uri = hyperlink.NavigateUri;
            OnHyperlinkClicked(c_args);
            // Url calls Uri.ToString(), so the null check on Uri must come before it is read.
            if (!c_args.Handled && c_args.Uri != null) { var was_launched = c_args.Url.Launch_URL(); }
        }

        private void This_Loaded(object sender, RoutedEventArgs e) { Flow_Doc_Input_Update(); }

        private void Flow_Doc_Input_Update()
        {
            try
            {
                // Null or empty markup yields an empty text document whatever the Mode, so the
                // switch below always sees non-empty text.
                if (string.IsNullOrEmpty(Markup)) { Flow_Document = "".Text2FlowDocument(); }
                else
                {
                    switch (Mode)
                    {
                        case ContentMode.Text: { Flow_Document = Markup.Text2FlowDocument(); } break;
                        case ContentMode.XAML:
                            {
                                // Whitespace-only XAML would leave an empty FlowDocument element,
                                // so a new empty document is made directly instead.
                                if (string.IsNullOrWhiteSpace(Markup)) { Flow_Document = new FlowDocument(); }
                                else
                                {
                                    // Wrapping the fragment in a FlowDocument root with the WPF
                                    // presentation namespace lets Markup hold bare blocks such as
                                    // Paragraph or List without declaring a namespace.
                                    var s_xaml = $"<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">{Markup}</FlowDocument>";
                                    Flow_Document = s_xaml.Xaml2FlowDocument();
                                }
                            }
                            break;
                        case ContentMode.HTML: { Flow_Document = Markup.Html2FlowDocument(); } break;
                        default: throw new Exception("Unrecognized input mode");
                    }
                }
            }
            catch (Exception e)
            {
                // Any parse or conversion exception is shown inside the control as text, so bad
                // markup never leaves Flow_Document null.
                var s_error = $@"Invalid Mode or content for DynamicFlowDocument. \r
                                            Mode {Mode}: '{Markup}'. \r\n
                                            Exception message: " + e.Message;
                s_error.ST_DBG();
                Flow_Document = s_error.Text2FlowDocument();

            }

            // Runs for every outcome, including the error document, so fonts always follow the
            // control's own FontFamily, FontSize, FontStyle, FontWeight and FontStretch.
            Flow_Document.PagePadding = new Thickness(0, 0, 5, 0);
            Flow_Document.TextAlignment = TextAlignment.Left;
            Flow_Document.FontFamily = FontFamily;
            Flow_Document.FontSize = FontSize;
            Flow_Document.FontStyle = FontStyle;
            Flow_Document.FontWeight = FontWeight;
            Flow_Document.FontStretch = FontStretch;
            FlowDocumentView.Document = Flow_Document;

            // Disconnect click event for all current hyperlinks
            if (s_logical_hyperlinks != null) { foreach (var link in s_logical_hyperlinks) { link.Click -= Hyperlink_Click; } }

            // Write all logical hyperlinks
            s_logical_hyperlinks = Flow_Document.Find_Logical_Children<Hyperlink>();
            // Each hyperlink in the new document's logical tree is routed to Hyperlink_Click.
            foreach (var link in s_logical_hyperlinks) { link.Click += Hyperlink_Click; }
        }

        protected virtual void OnHyperlinkClicked(HyperlinkClickedEventArgs e)
        {
            var handler = HyperlinkClicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public class HyperlinkClickedEventArgs : EventArgs
        {
            public bool Handled;
            public Uri Uri;

            /// <summary>
            /// Reading this property throws when Uri is null.
            /// </summary>
            public string Url => Uri.ToString();
        }

        #endregion
    }
}
