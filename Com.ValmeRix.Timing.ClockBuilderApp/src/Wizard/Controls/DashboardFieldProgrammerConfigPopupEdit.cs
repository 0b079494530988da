/*
 * A popup edit control whose managed content is a field programmer configuration control.
 */
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.Controls
{
public class DashboardFieldProgrammerConfigPopupEdit : PopupEditControlWithManager<FieldProgrammerConfigControl> {
}
}
