/*
 * Shows grey placeholder text inside a DevExpress TextEdit while the editor is empty and
 * unfocused. Edit-value and focus events all route into ShowWatermarkText, which uses hasFocus,
 * Showing and the current text to decide whether to put the watermark in, take it out, or leave
 * the editor alone. While the watermark shows, the editor's Text binding and foreground brush are
 * held in fields and restored when it is removed.
 */
using DevExpress.Xpf.Editors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    public class Watermarker
    {
        bool showing;
        Brush brushSF;
        String _watermarkText;
        Binding brushTextBinding;
        Brush foreground;

        TextEditBase textEdit;

        /// <summary>
        /// Setting EditValue inside ShowWatermarkText raises EditValueChanged, which calls
        /// ShowWatermarkText again; while this flag is set, that nested call skips every branch.
        /// </summary>
        bool isDoingOperation;

        public Watermarker(TextEdit text_edit, String watermark = "Enter text ...")
        {
            this.foreground = new SolidColorBrush(Colors.Gray);
            this.textEdit = text_edit;
            this.Watermark = watermark;

            text_edit.EditValueChanged += textEdit_EditValueChanged;
            text_edit.LostFocus += textEdit_LostFocus;
            text_edit.GotFocus += textEdit_GotFocus;

            hasFocus = false;
            ShowWatermarkText();
        }

        public bool Showing { get { return showing; } private set { showing = value; } }

        public String Watermark
        {
            get { return _watermarkText; }
            set { _watermarkText = value; ShowWatermarkText(); }
        }

        public Brush Foreground
        {
            get { return foreground; }
            // Read only when the watermark is put in, so a new brush takes effect on the next
            // insert, not on a watermark already showing.
            set { foreground = value;}
        }

        #region event handlers

        void textEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            ShowWatermarkText();
        }

        void textEdit_GotFocus(object sender, RoutedEventArgs e)
        {
            hasFocus = true;
            ShowWatermarkText();
        }

        void textEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            hasFocus         = false;
            ShowWatermarkText();
        }

        #endregion

        bool hasFocus;
        private void ShowWatermarkText()
        {
            if (!hasFocus)
            {
                // textEdit doesn't have focus
                if (String.IsNullOrEmpty(textEdit.Text))
                {
                    if (String.IsNullOrEmpty(Watermark) == false && isDoingOperation == false)
                    {
                        isDoingOperation = true;
                        // Only the first insert saves state; saving again while showing would
                        // capture the grey brush and the already cleared binding instead of the
                        // originals.
                        if (Showing == false)
                        {
                            brushTextBinding = BindingOperations.GetBinding(textEdit, TextEdit.TextProperty);

                            brushSF = textEdit.Foreground; 

                            // With the binding cleared, writing the watermark into EditValue does
                            // not flow through the Text binding.
                            BindingOperations.ClearBinding(textEdit, TextEdit.TextProperty);
                            textEdit.Foreground = Foreground;
                        }

                        textEdit.EditValue   = Watermark;

                        Showing = true;
                        isDoingOperation = false; 
                        return;
                    }
                }
            }

            // On focus, the watermark is wiped and the saved brush and binding are put back, so
            // typing starts in an empty, normally coloured editor.
            if (hasFocus && Showing && !isDoingOperation)
            {
                isDoingOperation = true;
                Showing = false;

                textEdit.Foreground = brushSF;
                textEdit.EditValue = "";

                if (brushTextBinding != null)
                {
                    textEdit.SetBinding(TextEditBase.TextProperty, brushTextBinding);
                }
                
                isDoingOperation = false;
                return;
            }

            // Unfocused and flagged as showing, but with EditValue differing from the watermark,
            // means the value was replaced from elsewhere; that text is kept and only the brush
            // and binding are restored.
            if (Showing && !isDoingOperation && !hasFocus)
            {
                if (textEdit.EditValue != null)
                {
                    if (textEdit.EditValue.ToString() != Watermark)
                    {
                        Showing = false;

                        textEdit.Foreground     = brushSF;
                        if (brushTextBinding != null)
                        {
                            textEdit.SetBinding(TextEditBase.TextProperty, brushTextBinding);
                        }
                    }
                }
            }
        }
    }
}
