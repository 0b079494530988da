/*
 * Holds one pin mapping: the pin index, the index of its label and the index of its mux register,
 * each set once by the internal constructor. Supports_PDN decides from the package and grade
 * whether this entry supports PDN. MSOP_10 needs register 4. QFN_16 needs register 3 and a grade
 * other than one string-table value. Any other package gives false. Example: register 3 gives true
 * on QFN_16 for any other grade, but false on MSOP_10.
 */
using Com.ValmeRix.Timing.Device.Si535x.Data;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
   public class Si535xPinRegisterMapItem
   {
      #region Construction

      // Callers name the label index iindex, the pin index input_bit and the mux register index output_bit.
      internal Si535xPinRegisterMapItem(int iindex, int input_bit, int output_bit)
      {
         Pin_Index          = input_bit;
         Pin_Label_Index    = iindex;
         Register_Index     = output_bit;
      }
      #endregion


      #region Property

      public int Pin_Index
      {
         get { return _pin_index; }
         private set { _pin_index = value; }
      }


      public int Pin_Label_Index
      {
         get { return _pin_label_index; }
         private set { _pin_label_index = value; }
      }


      public int Register_Index
      {
         get { return _register_index; }
         private set { _register_index = value; }
      }
      #endregion


      public bool Supports_PDN(Si535xPackageType package, string grade)
      {
         return package switch
         {
            Si535xPackageType.MSOP_10 => Register_Index == 4,
            Si535xPackageType.QFN_16 => (Register_Index == 3) && (grade != NativeInterop.StringTable.GetString(269)),
            _ => false,
         };
      }


      #region Data
      private int _pin_index, _pin_label_index, _register_index;
      #endregion
   }
}
