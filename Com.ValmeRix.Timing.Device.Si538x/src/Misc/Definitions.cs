using System;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// Architectures.
    /// </summary>
    public enum Si538xArchID
    {
        Unknown = default(int),
        Si5345,
        Si5347,
        Si5348,
        Si5341,
        Si5380,
        Si5381,
        Custom,
        // Names the Si538x code uses: the same value where only the spelling differs, else a value of its own
        Si5340,
        Si5386,
        Si5388,
        Arch6,
        A6 = Arch6,
        M3,
        M4,
        REF,
        Architecture_F,
        Evolution,
        Si5382,
        Si5387,
        Si538xM,
        // The Si538x UI's architecture names: values of their own
        PILL,
        GAPLL,
        G4,
        G5,
        GCE,
        BX,
        FA,
        VCO_Up_PD_Down,
        ADPLL_APLL,
    }

    /// <summary>
    /// Design export formats.
    /// </summary>
    [Serializable]
    public enum Si538xDesignExportFormat
    {
        EasyDUTWrites = default(int)
    }

    /// <summary>
    /// Unknown is -1, so any value of zero or more is a real revision.
    /// </summary>
    [Serializable]
    public enum Si538xDeviceRevision
    {
        Unknown = -1,
        A = 0,
        B = 1,
        C = 2,
        D = 3,
        E = 4,
        // Names the Si538x code uses: values of their own (its spellings of B and D are written as B and D, since a
        // second name for a value can become the one ToString gives, and part names print it)
        Rev_D1 = 5,
        R_D_Prime,
        Si5380_E2,
        Si538x_B1,
        Si538x_B2,
        f5A,
    }

    public enum Si538xDieProcessTarget
    {
        TTTT = default(int),
        ffTT
    }

    /// <summary>
    /// Values 3 is skipped, so B0 is 4; numbers must be kept for any stored data.
    /// </summary>
    [Serializable]
    public enum Si538xDieRevision
    {
        Unknown = -1,
        A0 = 0,
        A1 = 1,
        A2 = 2,
        B0 = 4,
        B1 = 5,
        C0 = 6,
        // Names the Si538x code uses: the same value where only the spelling differs, else a value of its own
        A4 = 7,
        B2,
        B3,
        C2,
        D,
        D1,
        F,
        A_Through_F,
        // The die revisions the planners compare with (their own values: the code does not place them)
        Rev13,
        Rev15,
        RevD = D,
        D_0 = D,
        Si5341D = D,
        // The interrupt-mask host's die revision: a value of its own (the code does not place it)
        C5 = Rev15 + 1,
    }

    /// <summary>
    /// Each variant joins a die revision with a variant code, some for the ffTT process corner.
    /// </summary>
    public enum Si538xDieVariant
    {
        A2V1 = default(int),
        A2V1ffTT,
        B0V0,
        B0V2,
        B0V0ffTT,
        B1V0,
        B1V0ffTT,
        B1V2,
        C0V0,
        C0V2,
        C0V8
    }

    /// <summary>
    /// Divider categories.
    /// </summary>
    public enum Si538xDividerCategory
    {
        MInner = default(int),
        MOuter,
        N,
        P,
        R,
        // The DCO via XA/XB view's name: a value of its own
        XO
    }

    /// <summary>
    /// Development is 15 and Unknown is -1, so values are not continuous.
    /// </summary>
    [Serializable]
    public enum Si538xFirmwareType
    {
        Production = 0,
        Hotfix = 1,
        CustomerSpecial = 2,
        PreRelease = 3,
        Experimental = 4,
        Development = 15,
        Unknown = -1
    }

    /// <summary>
    /// Unknown is zero so default values count as unknown.
    /// </summary>
    [Serializable]
    public enum Si538xGenerationID
    {
        Unknown = default(int),
        First = 1,
        Second = 2,
        // Names the Si538x code uses: the same value where only the spelling differs, else a value of its own
        Gen3 = 3,
        C = Gen3,
        Gen30 = Gen3,
        Series5,
    }

    /// <summary>
    /// Who may use a grade.
    /// </summary>
    [Serializable]
    public enum Si538xGradeAvailability
    {
        Anyone = default(int),
        Engineering,
        AdvancedCustomer,
        None
    }

    /// <summary>
    /// Loop bandwidth table sets.
    /// </summary>
    [Serializable]
    public enum Si538xLoopBandwidthTableType
    {
        Standard = default(int),
        Si5380,
        Si5380_New
    }

    /// <summary>
    /// A table is used either for warnings and limits or for coefficients.
    /// </summary>
    public enum Si538xLoopBandwidthTableUse
    {
        WarningAndLimits = default(int),
        Coefficients
    }

    [Serializable]
    public enum Si538xLoopBandwidthType
    {
        Nominal = default(int),
        Fast,
        Holdover,
        // Names the Si538x code uses: the same value where only the spelling differs, else a value of its own
        Jitter_Peaking_0_04dB,
    }

    /// <summary>
    /// Packages.
    /// </summary>
    [Serializable]
    public enum Si538xPackageID
    {
        QFN64 = default(int),
        QFN44,
        F380_LGA56,
        BB3_LGA56,
        LGA64,
        LGA44
    }

    [Serializable]
    public enum Si538xRegmapRevision
    {
        A = default(int),
        B,
        C,
        // Names the Si538x code uses: values of their own
        D,
        E,
        B3,
        Rev1b,
        Device_Configuration,
    }

    /// <summary>
    /// Divider plan types.
    /// </summary>
    public enum Si538xRevBDivBugPlanType
    {
        Original = default(int),
        DitherFixOnly,
        FullFixRevB,
        FullFixRevD
    }

    /// <summary>
    /// Temperature grades.
    /// </summary>
    [Serializable]
    public enum Si538xTemperatureGrade
    {
        Industrial = default(int)
    }
}

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public static class Si538xDeviceRevisionExtensions
    {
        /// <summary>
        /// Whether the revision has been released. The code lists no unreleased revision, so every
        /// known revision counts as released.
        /// </summary>
        public static bool Is_Released(this Si538xDeviceRevision rev) => rev != Si538xDeviceRevision.Unknown;
    }
}

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>The die revisions the Si538x interrupt-mask host compares with, under the name it gives them.</summary>
    public static class Revision
    {
        public const Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xDieRevision C5 = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xDieRevision.C5;
    }
}
