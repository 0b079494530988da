/*
 * A password prompt: the user types into a masked text box, and OK (button or Enter) copies that
 * text into Password and closes the form with DialogResult.OK. Cancel (button or Escape) closes it
 * with DialogResult.Cancel and leaves Password at its previous value, which is null if OK was
 * never chosen. Reset only clears the box. InitializeComponent assigns each control through its
 * property, and those property setters attach the Click and KeyDown handlers. Callers should check
 * DialogResult before reading Password.
 */
namespace App.Crystal
{
    /// <summary>
    /// Lets the user enter a password.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class PasswordForm : global::System.Windows.Forms.Form
    {
        private global::System.ComponentModel.IContainer components;

        private global::System.Windows.Forms.Button m_btnCancel;
        private global::System.Windows.Forms.Button m_btnReset;
        private global::System.Windows.Forms.Button m_btnOk;
        private global::System.Windows.Forms.Label m_Label1;
        private global::System.Windows.Forms.TextBox m_tbxPassword;
        /// <summary>
        /// Holds the text captured at the last OK. Only btnOk_Click writes it, through the private
        /// Password setter.
        /// </summary>
        private string m_Password;

        public PasswordForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Overrides dispose to clean up the component list.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes base.Dispose run even if disposing the component container
            // throws.
            try
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Controls are assigned through the properties rather than the m_ fields so that the
        /// setters hook up their event handlers. SuspendLayout and ResumeLayout batch the layout
        /// work until every control is added. Tab order runs text box (4), OK (5), Cancel (7),
        /// Reset (8); the label at 6 cannot take focus.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(PasswordForm));
            this.btnCancel = new global::System.Windows.Forms.Button();
            this.btnReset = new global::System.Windows.Forms.Button();
            this.btnOk = new global::System.Windows.Forms.Button();
            this.Label1 = new global::System.Windows.Forms.Label();
            this.tbxPassword = new global::System.Windows.Forms.TextBox();
            this.SuspendLayout();
            //
            //btnCancel
            //
            this.btnCancel.Location = new global::System.Drawing.Point(119, 68);
            this.btnCancel.Name = ResourceStrings.GetString(5081);
            this.btnCancel.Size = new global::System.Drawing.Size(72, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = ResourceStrings.GetString(5100);
            this.btnCancel.UseVisualStyleBackColor = true;
            //
            //btnReset
            //
            this.btnReset.Location = new global::System.Drawing.Point(44, 68);
            this.btnReset.Name = ResourceStrings.GetString(5113);
            this.btnReset.Size = new global::System.Drawing.Size(57, 23);
            this.btnReset.TabIndex = 8;
            this.btnReset.Text = ResourceStrings.GetString(5130);
            this.btnReset.UseVisualStyleBackColor = true;
            //
            //btnOk
            //
            this.btnOk.Location = new global::System.Drawing.Point(207, 68);
            this.btnOk.Name = ResourceStrings.GetString(5141);
            this.btnOk.Size = new global::System.Drawing.Size(53, 23);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = ResourceStrings.GetString(5152);
            this.btnOk.UseVisualStyleBackColor = true;
            //
            //Label1
            //
            this.Label1.AutoSize = true;
            this.Label1.Location = new global::System.Drawing.Point(6, 13);
            this.Label1.Name = ResourceStrings.GetString(3834);
            this.Label1.Size = new global::System.Drawing.Size(273, 13);
            this.Label1.TabIndex = 6;
            this.Label1.Text = ResourceStrings.GetString(5157);
            //
            //tbxPassword
            //
            this.tbxPassword.Location = new global::System.Drawing.Point(13, 41);
            this.tbxPassword.Name = ResourceStrings.GetString(5264);
            this.tbxPassword.PasswordChar = '*';
            this.tbxPassword.Size = new global::System.Drawing.Size(260, 20);
            this.tbxPassword.TabIndex = 4;
            //
            //PasswordForm
            //
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6, 13);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new global::System.Drawing.Size(284, 105);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.tbxPassword);
            this.Icon = (global::System.Drawing.Icon)resources.GetObject(ResourceStrings.GetString(4950));
            this.Name = ResourceStrings.GetString(5287);
            this.Text = ResourceStrings.GetString(5310);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The setter detaches btnCancel_Click from the old button before attaching it to the new
        /// one. This way a replaced button stops raising it and the handler is never attached
        /// twice. Synchronized locks on the form instance during the swap.
        /// </summary>
        internal virtual global::System.Windows.Forms.Button btnCancel
        {
            get
            {
                return m_btnCancel;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField_btnCancel = m_btnCancel;
                if (withEventsField_btnCancel != null)
                {
                    withEventsField_btnCancel.Click -= btnCancel_Click;
                }
                m_btnCancel = value;
                if (m_btnCancel != null)
                {
                    m_btnCancel.Click += btnCancel_Click;
                }
            }
        }

        internal virtual global::System.Windows.Forms.Button btnReset
        {
            get
            {
                return m_btnReset;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField_btnReset = m_btnReset;
                if (withEventsField_btnReset != null)
                {
                    withEventsField_btnReset.Click -= btnReset_Click;
                }
                m_btnReset = value;
                if (m_btnReset != null)
                {
                    m_btnReset.Click += btnReset_Click;
                }
            }
        }

        internal virtual global::System.Windows.Forms.Button btnOk
        {
            get
            {
                return m_btnOk;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField_btnOk = m_btnOk;
                if (withEventsField_btnOk != null)
                {
                    withEventsField_btnOk.Click -= btnOk_Click;
                }
                m_btnOk = value;
                if (m_btnOk != null)
                {
                    m_btnOk.Click += btnOk_Click;
                }
            }
        }

        /// <summary>
        /// Label1 raises nothing that the form handles, so its setter only stores the value.
        /// </summary>
        internal virtual global::System.Windows.Forms.Label Label1
        {
            get
            {
                return m_Label1;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                m_Label1 = value;
            }
        }

        /// <summary>
        /// The same swap pattern as the buttons, but for KeyDown, which drives the Enter and Escape
        /// shortcuts.
        /// </summary>
        internal virtual global::System.Windows.Forms.TextBox tbxPassword
        {
            get
            {
                return m_tbxPassword;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField_tbxPassword = m_tbxPassword;
                if (withEventsField_tbxPassword != null)
                {
                    withEventsField_tbxPassword.KeyDown -= tbxPassword_KeyDown;
                }
                m_tbxPassword = value;
                if (m_tbxPassword != null)
                {
                    m_tbxPassword.KeyDown += tbxPassword_KeyDown;
                }
            }
        }

        /// <summary>
        /// Read-only to callers; it changes only when OK is chosen.
        /// </summary>
        public string Password
        {
            get
            {
                return m_Password;
            }
            private set
            {
                m_Password = value;
            }
        }

        /// <summary>
        /// Clears only the text box; a Password captured earlier stays as it is.
        /// </summary>
        private void btnReset_Click(object sender, global::System.EventArgs e)
        {
            this.tbxPassword.Clear();
        }

        private void btnCancel_Click(object sender, global::System.EventArgs e)
        {
            this.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void btnOk_Click(object sender, global::System.EventArgs e)
        {
            // Password is copied before Close, so it is already set when the caller regains
            // control.
            this.Password = this.tbxPassword.Text;

            this.DialogResult = global::System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Enter and Escape reuse the button handlers, passing the text box as sender and the
        /// KeyEventArgs as plain EventArgs. Any other key does nothing here.
        /// </summary>
        private void tbxPassword_KeyDown(object sender, global::System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == global::System.Windows.Forms.Keys.Return)
            {
                this.btnOk_Click(sender, e);
            }
            if (e.KeyCode == global::System.Windows.Forms.Keys.Escape)
            {
                this.btnCancel_Click(sender, e);
            }
        }
    }
}
