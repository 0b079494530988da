/*
 * Names the OPN wizard's 21 steps and its 15 pages as two separate enums.
 */
using Com.ValmeRix.Timing.Device.WPF.Services.Common;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.WPF.OPN
{
    public enum OPNWizardStepID
    {
        Intro,
        ITAR,
        CheckToolVersion,
        CheckToolVersionOutOfDate,
        CheckToolVersionError,
        EngineeringModeOptions,
        EngineeringModeError,
        EnterCredentials,
        ConfirmAccount,
        LoginToServer,
        ClassifyRequest,
        RequestInfo,
        ReviewDRC,
        EditDesignID,
        DeviceGrade,
        DownloadDeviceRevisions,
        DeviceRevisionsError,
        SelectDeviceRevision,
        SubmitOPN,
        SubmitOPNSuccess,
        SubmitOPNError
    }

    /// <summary>
    /// Shares some names with OPNWizardStepID but not their numbers: ReviewDRC is 12 as a step and
    /// 10 as a page, so converting between the two enums by integer value gives the wrong member.
    /// </summary>
    public enum OPNWizardPageID
    {
        Intro,
        ITAR,
        Busy,
        Error,
        ToolVersionOutOfDate,
        Login,
        ConfirmAccount,
        ProtectedOptions,
        ClassifyRequestor,
        RequestInfo,
        ReviewDRC,
        DesignID,
        DeviceGrade,
        DeviceRevision,
        Success
    }
}
