/*
 * Closes the dialog when the Next button, also the form's accept button, is clicked.
 */
using System;
using System.Windows.Forms;

namespace App.Crystal
{
    public partial class I2cAddressDialog : System.Windows.Forms.Form
    {

#region Events
        private void btnOK_Click(object eventSender, System.EventArgs eventArgs)
        {
            this.Close();
        }
#endregion
    }
}
