namespace Com.ValmeRix.Timing.WPF.Controls
{
    // The names HeaderControl uses for its themed headers, the Internal header text controls, in
    // the order of HeaderTheme.
    internal class HeaderControl_RoundedGradientBG1 : Internal.HeaderTextControl1 { }
    internal class HeaderControl_MostlySquareWhiteBG1 : Internal.HeaderTextControl2 { }
    internal class HeaderControl_MostlySquareGreyBG1 : Internal.HeaderTextControl3 { }
}
