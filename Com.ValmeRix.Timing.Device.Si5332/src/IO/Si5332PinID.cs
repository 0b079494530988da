using Com.ValmeRix.Timing.Device.IO;
using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    /// <summary>
    /// Pin IDs with 0-index.
    /// </summary>
    [Serializable]
    public enum Si5332PinID
    {
        // INPUT BOARD
        /// The identification pin details can be updated.
        Board_ID_0 = 0,

        /// The identification pin details can be updated.
        Board_ID_1 = 1,

        /// The identification pin details can be updated.
        Board_ID_2 = 2,

        /// The identification pin details can be updated.
        Board_ID_3 = 3,

        /// <summary>pin
        /// Default Name: I2C_ADDRX_SEL
        /// Strap for development purpose to select I2C address x based on the value specified in the 
        /// frequency planner.
        /// </summary>
        I2C_ADDRX_SEL = 4,

        /// <summary>pin
        /// Default Name: INPUT_DIVSEL
        /// For Si5340/2/44 pin control of TOUTC, TOUTD, and TOUTE divider values.
        /// </summary>
        INPUT_DIVSEL = 5,

        /// <summary>pin
        /// Default Name: DIVSEL_D
        /// For Si5340/2/44 pin control of TOUTC, TOUTD, and TOUTE divider values.
        /// </summary>
        DIVSEL_D = 6,

        /// <summary>pin
        /// Default Name: LVCMOS_CTRL
        /// For Si5333/5 to select or deselect the input mux.
        /// </summary>
        LVCMOS_CTRL = 7,

        /// <summary>pin
        /// Default Name: DIVSEL_B
        /// </summary>
        DIVSEL_B = 8,

        /// <summary>pin
        /// Default Name: OUT_D_CTRL 
        /// To Disable/Enable output D.
        /// </summary>
        OUT_D_CTRL = 9,

        /// <summary>pin
        /// Default Name: OUT_B1_CTRL
        /// To Disable/Enable output B1.
        /// </summary>
        OUT_B1_CTRL = 10,

        /// <summary>pin
        /// Default Name: SLEW_LVCMOS
        /// For Si5333/5 to select the slew rate of input clock.
        /// </summary>
        SLEW_LVCMOS = 11,

        /// <summary>pin
        /// Default Name: OUT_B0_CTRL
        /// To Disable/Enable output B0.
        /// </summary>
        OUT_B0_CTRL = 12,

        /// <summary>pin
        /// Default Name: OUT_A_CTRL
        /// To Disable/Enable Output A.
        /// </summary>
        OUT_A_CTRL = 13,

        /// <summary>pin
        /// Default Name: DIVSEL_A
        /// For pin control of divider values T outA and T outB.
        /// </summary>
        DIVSEL_A = 14,

        /// <summary>pin
        /// Default Name: OUT_C_CTRL
        /// To Disable/Enable output C.
        /// </summary>
        OUT_C_CTRL = 15,

        /// <summary>pin
        /// Default Name: DIVSEL_C
        /// For Si5340/2/44 pin control of TOUTC, TOUTD, and TOUTE divider values.
        /// </summary>
        DIVSEL_C = 16,

        /// <summary>pin
        /// Default Name: IN_SEL
        /// </summary>
        IN_SEL = 17,

        /// <summary>pin
        /// Default Name: PLL_BYPASS
        /// </summary>
        PLL_BYPASS = 18,

        // PROGRAMMER BOARD
        IN0 = 19,
        /// <summary>
        /// Programmer board pins continue the numbering after the input board pins, so ids stay
        /// unique across both boards.
        /// </summary>
        IN1 = 20,
        IN2 = 21,
        IN3 = 22,
        IN4 = 23,
        IN5 = 24,
        IN6 = 25,
        MCU_VOLTAGE_MEASUREMENT = 26,
        BD_SERIAL_NUMBER = 27,
        SCL_3V3_DUT = 28,
        SDA_3V3_DUT = 29,
        SCL_3V3 = 30,
        SDA_3V3 = 31,

        // Radio Pins from Si5357 multiprofile
        INPUT1 = 32,
        INPUT2 = 33,
        INPUT3 = 34,
        INPUT4 = 35,
        INPUT5 = 36,
        INPUT6 = 37,
        INPUT7 = 38,

        // Members that callers name, with values of their own.
        C0C1_IN_SEL = 39,
        A2A3_IN_SEL = 40,
        A4A5_IN_SEL = 41,
        C4C5_IN_SEL = 42
    }
}
