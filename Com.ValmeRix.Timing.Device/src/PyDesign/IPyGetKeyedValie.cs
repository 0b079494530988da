/*
 * Declares typed lookups by string key, with one getter per value type, so each caller picks the
 * conversion instead of casting an object.
 */
using A;
using Com.ValmeRix.Timing.Misc;
using System;
using static System.FormattableString;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    public interface IPyGetKeyedValie
    {
        bool Get_Bool(string key);
        byte Get_Byte(string key);
        double Get_Double(string key);
        RationalFraction Get_Frac(string key);
        double Get_Frac_As_Double(string key);
        int Get_Int(string key);
        string Get_String(string key);
        ulong Get_UInt(string key);
    }
}
