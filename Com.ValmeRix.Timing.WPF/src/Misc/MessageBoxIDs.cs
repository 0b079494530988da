namespace Com.ValmeRix.Timing.WPF.Misc
{
    // The message box's buttons, picture and result under this library's names (the app's debug
    // window imports them); their values are System.Windows' own.

    public enum MessageBoxButton
    {
        OK = System.Windows.MessageBoxButton.OK,
        OKCancel = System.Windows.MessageBoxButton.OKCancel,
        YesNoCancel = System.Windows.MessageBoxButton.YesNoCancel,
        YesNo = System.Windows.MessageBoxButton.YesNo,
    }

    public enum MessageBoxImage
    {
        None = System.Windows.MessageBoxImage.None,
        Error = System.Windows.MessageBoxImage.Error,
        Question = System.Windows.MessageBoxImage.Question,
        Warning = System.Windows.MessageBoxImage.Warning,
        Information = System.Windows.MessageBoxImage.Information,
    }

    public enum MessageBoxResult
    {
        None = System.Windows.MessageBoxResult.None,
        OK = System.Windows.MessageBoxResult.OK,
        Cancel = System.Windows.MessageBoxResult.Cancel,
        Yes = System.Windows.MessageBoxResult.Yes,
        No = System.Windows.MessageBoxResult.No,
    }
}
