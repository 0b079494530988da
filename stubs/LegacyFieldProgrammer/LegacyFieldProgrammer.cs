// Stand-in for the legacy (Si533x, Windows Forms) field programmer program that the burn tool
// opens when no programmer is given; that program is not part of this code. Its main form is an
// empty window here.
using System.Windows.Forms;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    public static class LegacyFieldProgrammer
    {
        static Form _main_form;

        /// <summary>
        /// The one main form, made anew once the user has closed it.
        /// </summary>
        public static Form Get_Main_Form()
        {
            if (_main_form == null || _main_form.IsDisposed)
                _main_form = new Form() { Text = "Field Programmer" };
            return _main_form;
        }
    }
}
