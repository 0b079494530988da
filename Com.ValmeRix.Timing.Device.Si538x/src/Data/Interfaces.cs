/*
 * Declares the contracts that Si538x input-side objects expose: PLL-assignment queries, the owning
 * design, holdover settings with their offered values, buffer mode, and a port-level clock view.
 * ISi538xRefOrInputConfig is the combined one. It joins the shared clock-config, validation and
 * notification interfaces with the port view and the PLL-assignment helper, so one input object
 * answers all of these queries itself.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    public interface ISi538xClockInputHelper
    {
        /// <summary>
        /// PLL_Config and the indexed Is_Assigned_To_PLL take a plain int index, not an
        /// Si538xPLLID.
        /// </summary>
        Si538xClockInputPLLConfig PLL_Config(int pll_index);
        A.MultiLineText PLLs_Assigned_To_Names();
        List<Si538xPLLConfig> PLLs_Assigned_To();
        bool Is_Assigned_To_PLL(int pll_i);
        bool Is_Assigned_To_PLL();
    }

    public interface ISi538xDesignComponent
    {
        Si538xDesign Design { get; }
    }

    public interface ISi538xHoldoverConfig : A.IWeakPropertyChanged
    {
        double Holdover_Delay { get; set; }
        /// <summary>
        /// The two _Values arrays list the choices to offer for the settable Holdover_Delay and
        /// Holdover_Window. Nothing in this interface ties the setters to those arrays.
        /// </summary>
        double[] Holdover_Delay_Values { get; }
        double Holdover_Window { get; set; }
        double[] Holdover_Window_Values { get; }
        /// <summary>
        /// Holdover_Enable has no setter, unlike the delay and window.
        /// </summary>
        bool Holdover_Enable { get; }
    }

    public interface ISi538xInputBufferMode
    {
        Si538xInputBufferMode Buffer_Mode { get; set; }
    }

    public interface ISi538xInputPortClock : IClock, IClockFrequency, MAL, INotifyPropertyChanged, A.ICollectionNotifier, A.IWeakPropertyChanged
    {
        /// <summary>
        /// Design2 is a member of its own. This interface does not inherit
        /// ISi538xDesignComponent.Design.
        /// </summary>
        Si538xDesign Design2 { get; }
        Si538xInputPortID Port_ID { get; }
        /// <summary>
        /// OOF_Index and LOS_Index are plain ints kept apart from Port_ID, whose values include
        /// negatives such as None = -1.
        /// </summary>
        int OOF_Index { get; }
        int LOS_Index { get; }
        Si538xInputPortType Port_Type { get; }
        bool Is_CMOS_Only { get; }
        ClockConfigMode Mode { get; }
        RationalFraction Fpfd { get; }
    }

    public interface ISi538xRefOrInputConfig : IDesignClockInputConfig, IClockIndexedConfig, IDesignClockConfig, IClockConfig, IClock, IClockFrequency, MAL, INotifyPropertyChanged, A.ICollectionNotifier, A.IWeakPropertyChanged, IDesignCheck, A.IValidatable, IPostDeserializeIndexedClock, ISi538xInputPortClock, ISi538xClockInputHelper
    {
        bool Is_Assigned_To_ZDB { get; }
        bool Supports_LOS { get; }
        bool Supports_OOF { get; }
        bool Supports_HSW { get; }
        Si538xOOFConfig.InputConfig OOF { get; }
        bool Gapped_Clock { get; set; }
        /// <summary>
        /// P is a RationalFraction, so it can hold a non-integer ratio. Has_Hardware_P_Divider is
        /// reported separately.
        /// </summary>
        RationalFraction P { get; }
        bool Has_Hardware_P_Divider { get; }
        // IClockConfig's settable mode, named once here so that it is not ambiguous with
        // ISi538xInputPortClock's.
        new ClockConfigMode Mode { get; set; }
        /// <summary>
        /// The Si538x code's other names for the port, the gapped-clock flag and the frequency.
        /// </summary>
        Si538xInputPortID Input_Port_ID { get; }
        bool Uses_Gapped_Clock { get; }
        double Freq_Setting_Frequency { get; }
    }
}
