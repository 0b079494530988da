using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc.Database;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Misc;
using System;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// Marked serializable, so renaming or reordering members changes stored values and breaks
    /// previously saved data.
    /// </summary>
    [Serializable]
    public enum SynthesisMode
    {
        Fractional,
        Integer,
    }

    [VT]
    [Serializable]
    public enum PartID
    {
        /// <summary>
        /// None is the default value (zero), so an uninitialized field reads as no part rather than
        /// an unknown one.
        /// </summary>
        None,
        Unknown,
        Si52200,
        Si5302,
        Si5331,
        Si5332_GM1,
        Si5332_GM2,
        /// <summary>
        /// The XML name stays "Si5332", so files written with that plain name load as this third
        /// variant; renaming the attribute breaks them.
        /// </summary>
        [XmlEnum("Si5332")]
        Si5332_GM3,
        Si5339C,
        Si5357,
        Si52254,
        Si52258,
        Si53254_GM1,
        Si53254_GM2,
        Si53258,
        Si53350,
        Si53352,
        Si53354,
        Si53358,
        Si5334,
        Si5335,
        Si5338,
        Si5355,
        Si5356,
        Si5340,
        Si5341,
        Si5342,
        Si5342H,
        Si5344,
        Si5344H,
        Si5345,
        Si5345W,
        Si0045,
        Si5346,
        Si5347,
        Si5347CD,
        Si5348,
        Si5349,
        Si5349_12,
        Si5370A,
        Si5370B,
        Si5371,
        Si5372,
        Si5343,
        Si5350A,
        Si5350B,
        Si5350C,
        Si5351A,
        Si5351B,
        Si5351C,
        Si5363,
        Si5380,
        Si5381,
        Si5382,
        Si5383,
        Si5384,
        Si5386,
        Si5388,
        Si5389,
        Si5391,
        Si5392,
        Si5394,
        Si5395,
        Si5396,
        Si5397,
        Si5397CD,
        Si5396CD,
        Si5339,
        Si51210,
        Si51211,
        Si51214,
        Si51218,
        Si514,
        Si5347Z,
        Si5400,
        Si5500,
        Si5575,
        Si5506,
        Si5508,
        Si5518,
        Si5516,
        M64,
        M68,
        M88,
        Si9991,
        Si9992,
        Si9993,
        Si9994,
    }

    public enum SignalDirection
    {
        Input,
        Output,
        Both,
    }

    /// <summary>
    /// See spec: 250-xxxx-vvvv-dcp-timing_relevant_features.xlsx
    /// </summary>
    public enum TimingFunctionID
    {
        ClockGenerator,
        JitterAttenuator,
        NetworkSynchronizer,
        Buffers,
        PTPModule,
    }

    /// <summary>
    /// See spec: 250-xxxx-vvvv-dcp-timing_relevant_features.xlsx
    /// </summary>
    public enum TimingApplicationID
    {
        /// <summary> GSM, WCDMA, CDMA, LTE: x4G Broad Base </summary>        
        WirelessInfrastructure,
        /// <summary> OTN, Sonet </summary>        
        OTNSonet,
        /// <summary> Synchronous Ethernet Network Synchronization </summary>        
        SyncE,
        /// <summary> SDH, ROADM/Photonics, Video, Audio, Proaudio </summary>        
        BroadcastVideo,
        /// <summary> Ethernet </summary>        
        Ethernet,
        /// <summary> HW OEM System Architecture </summary>        
        DataCenter,
        /// <summary> VoIP, Media ? Audio Video and Imaging ? Component Video </summary>        
        AudioVideoImaging,
        /// <summary> Automotive </summary>        
        Automotive,
    }    

    /// <summary>
    /// Serializable, so the order of these members must stay fixed to keep stored values valid.
    /// </summary>
    [Serializable]
    public enum ThetaJAMode
    {        
        None,
        JEDEC,
        EVB,
        Custom,        
    }

    /// <summary>
    /// None is zero and so the default; the other values pair synthesis mode with a high or low
    /// frequency grade.
    /// </summary>
    [Serializable]
    public enum PlanGrade
    {
        None,
        FracHighFreq,
        FracLowFreq,
        IntHighFreq,
        IntLowFreq
    }

    /// <summary>
    /// FactoryOnly sits between the two extremes, so callers must test it explicitly rather than
    /// treating the value as a boolean.
    /// </summary>
    public enum SupportsOPN
    {
        Never,
        Always,
        FactoryOnly,
    }
}
