using System.ComponentModel;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    /// <summary>
    /// The name that this folder's popup editors give the bound-member helper of the WPF framework: one
    /// property of one object, read and written by name, reporting its changes to the handler.
    /// </summary>
    public class BindingRecord : GenericBinding
    {
        public BindingRecord(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { }
    }

    /// <summary>Reflection on a bound member, as the frequency popup's adapter calls it.</summary>
    public static class Record
    {
        /// <summary>The declared type of the member that property names on obj.</summary>
        public static System.Type Get_Set_Type(object obj, string property)
        {
            return new BindingRecord(obj, property, null).Property_Type;
        }
    }
}
