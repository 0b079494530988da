/*
 * Declares four underline choices for hyperlinks with implicit values 0 to 3 in declaration order,
 * so SystemDefault is the default value.
 */
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.WPF.Controls
{
        #region public enumerations

    /// <summary>
    /// 
    /// </summary>
    public enum HyperlinkBehavior
    {
        SystemDefault,
        AlwaysUnderline,
        HoverUnderline,
        NeverUnderline
    }
        #endregion                    
}
