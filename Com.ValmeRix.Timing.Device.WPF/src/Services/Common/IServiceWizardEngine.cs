/*
 * Extends the step-list wizard engine with WindowAction handling. It exposes read-only state:
 * prefs, the design, the client, the software update check result and updater, account info, and
 * the error title and HTML.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Windows;


namespace Com.ValmeRix.Timing.Device.WPF.Services.Common
{
    public interface IServiceWizardEngine : IStepListWizardEngine, IActionHandler<WindowAction>
    {
        ServicePrefs Prefs { get; }
        ISingleDeviceDesignWithPlan Design { get; }
        OPNClient Client { get;  }
        UpdateCheckResult    Update_Check_Result { get; }
        SoftwareUpdater      Software_Updater    { get; }
        bool                 Show_Software_Update_Window_On_Close { get; set; }
        string Label_Function1 { get; }

        AccountInfoResponse Account_Info { get;  }
        string Error_Html { get;  }
        string Error_Title { get;  }
        bool Use_Advanced_Prevs { get;  }

        /// <summary>
        /// Clear_Password leaves the login in place, unlike Clear_Login_And_Password.
        /// </summary>
        void Clear_Login_And_Password();
        void Clear_Password();
    }
}
