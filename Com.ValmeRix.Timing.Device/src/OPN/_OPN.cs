using A;
using Com.ValmeRix.Timing.Misc;
using FlexCel.Core;
using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.OPN
{
    /// <summary>
    /// Serializable; reordering shifts the stored numeric values.
    /// </summary>
    [Serializable]
    public enum OrderType
    {
        Production,
        Sample,
        // Members that callers name, with values of their own.
        Device,
        EngineeringDevelopment

    }

    [Serializable]
    public enum LoginResultCode
    {
        Valid,
        Invalid,
        /// <summary>
        /// Both browser-login codes mean the credentials alone were not accepted; only Valid allows
        /// the request to proceed.
        /// </summary>
        BrowserLoginRequiredDueToTermsOfServiceUpdate,
        BrowserLoginRequired,
        // Members that callers name, with values of their own.
        Password_Change_Required,
        Password_Reset_Required,
        UnknownEmail

    }

    [Serializable]
    public enum FileID
    {
        NVM,
        Project,
        PrivateAddendum,
        PublicAddendum,
        // Members that callers name, with values of their own.
        PTE,
        Report,
        SingleDeviceDesign,
        Summary

    }

    [Serializable]
    public enum ServerType
    {
        Development,
        Production,
        // Members that callers name, with values of their own.
        SPR,
        SWD,
        Stage,
        TEST

    }

    [Serializable]
    public enum DeviceRevisionAvailability
    {
        Anybody,
        Nobody,
        AuthorizedCustomersOnly,
        AuthorizedEmployeesOnly,
        // Members that callers name, with values of their own.
        No,
        Obsoleted,
        OutOfProductionToplineRange,
        PreProduction,
        Unqualified,
        Yes_In_Original_And_Revision,
        Yes_In_Original_Only,
        Yes_In_Revision_Only

    }

    /// <summary>
    /// The OPN string and its one-byte revision together form the key, so revision values run from
    /// 0 to 255.
    /// </summary>
    public interface IOPNKey
    {
        string OPN { get; set; }
        byte OPN_Revision { get; set; }
    }

    /// <summary>
    /// Describes data which may need for credentials for a particular service.
    /// </summary>
    public interface IProtectedRequestBase
    {
        string Service_Password { get; set; }
        string User_Login { get; set; }
        string User_Password { get; set; }
    }


    public interface ICustomerDesignRequest : IProtectedRequestBase
    {
        bool Order_Is_For_Third_Party { get; set; }
        string Customer_Name { get; set; }
        string Customer_Company { get; set; }
        string Customer_Title { get; set; }
        string Customer_Email { get; set; }
        string Application { get; set; }
        int Estimated_Quantity { get; set; }
        /// <summary>
        /// Null means no ramp year was given, which is different from a year of zero.
        /// </summary>
        int? Production_Ramp_Year { get; set; }
        string Part_ID { get; set; }
    }
}
