/*
 * Declares a three-way setting whose members carry explicit values 0, 1 and 2, which stay the same
 * even if the members are reordered.
 */
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;

namespace Com.ValmeRix.Timing.WPF.Controls
{
        #region public enumerations
    /// <summary>
    /// 
    /// </summary>
    public enum EnumRadioPopupBoldLabel1
    {
        Always = 0,
        OnlyIfAnyLabel2NotEmpty = 1,
        Never = 2
    }
        #endregion
}
