/*
 * Names the phase noise request wizard's 15 steps and its 11 pages as two separate enums.
 */
using Com.ValmeRix.Timing.Device.WPF.Services.Common;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest
{
    public enum PNWizardStepID
    {
        Intro,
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
        SelectOutputs,
        SubmitRequest,
        SubmitRequestSuccess,
        SubmitRequestError
    }
    /// <summary>
    /// Numbers differ from PNWizardStepID and from the OPN page enum: SelectOutputs is 11 as a step
    /// but 9 here, and Login is 4 here but 5 in OPNWizardPageID.
    /// </summary>
    public enum PNWizardPageID
    {
        Intro,
        Busy,
        Error,
        ToolVersionOutOfDate,
        Login,
        ConfirmAccount,
        ProtectedOptions,
        ClassifyRequestor,
        RequestInfo,
        SelectOutputs,
        Success
    }
}
