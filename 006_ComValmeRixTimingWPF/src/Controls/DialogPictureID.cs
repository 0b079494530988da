namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// 
    /// </summary>
    public enum DialogPictureID
    {
        /// <summary>
        /// None comes first, so a default-initialised value means no picture.
        /// </summary>
        None,
        Alert,
        Blocked,
        Complete,
        Critical,
        Help,
        Info,
        Warning,
        // The Si55xx zero-delay help's picture (036), the maker's: a value of its own.
        BradeFen,
        WARNING = Warning,
        ERROR = Critical,
        CAUTION = Warning,
        Caution = Warning,
        FAILURE = Critical,
        SUCCESS = Complete,
        Checkmark = Complete,
        Accept = Complete,
        Information = Info,
        INFORMATION = Info,
        Error = Critical,
        Question = Help,
        // The OPN wizard's picture for a finished generation.
        OPN_Generation_Completed = Complete,
        // The app's pictures (030): its "to do" notice (a picture of its own), and the same checkmark, warning and info.
        Build_Dev = BradeFen + 1,
        Checkmark_48x48 = Complete,
        Attention = Warning,
        Lightbulb = Info,
        // The Si538x DUT dump report's names.
        INFO_32x32 = Info,
        QUESTION_32x32 = Question,
        // The Si538x UI's names (028): its alert, question and stop pictures, the DUT tester's pass/fail and the
        // download window's success.
        ALERT = Alert,
        ASK = Question,
        Stop = Critical,
        NotOK = Critical,
        Yes = Complete,
        Success = Complete,
        WARNING_ASTERISK = Warning
    }
}
