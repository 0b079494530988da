/*
 * Lets the user pick which input pin carries one pin-controlled function, or none ("N/C"), and
 * keeps the pins' function flags in step with that choice. Init stores the config and the
 * function, then builds the item list and the starting selection. The item list is the input pins
 * that exist on the current package. The starting selection is the first pin already holding the
 * function's flags. Changing the selection clears the function from the pin that was chosen before
 * and sets it on the newly chosen pin.
 */
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Controls.Si5332
{
    public abstract class PinComboControl : ComboEditControl<Si5332PinConfig>
    {
        protected Si5332Config Config;
        protected Si5332PinControlledFunction Control_Function;
        protected Si5332PinControlledSelection Selection_Needed;

        protected PinComboControl()
        {
        }
        
        public virtual void Init(Si5332Config config, Si5332PinControlledFunction controlFunction)
        {
            Auto_Set_Input_Needed = false;
            Input_Needed = false;
            Control_Function = controlFunction;
            Config = config;
            Init_Needed();
        }

        protected virtual void Init_Needed()
        {
            var allItems = Get_All_Items();
            var sel = Get_Current_Selected_Item(allItems);
            Init(allItems, true, false, sel);
        }

        protected virtual IEnumerable<Si5332PinConfig> Get_All_Items()
        {
            // Keeps only pins whose Index is at most the package's input pin count. For example,
            // with a count of 5, pins 6 and 7 are left out.
            return Config.Misc.Input_Pins.Where(item => item.Index <= Si5332Globals.Number_Of_Input_Pins[Config.Misc.Package_Type]);
        }

        protected virtual Si5332PinConfig Get_Current_Selected_Item(IEnumerable<Si5332PinConfig> allItems)
        {
            // A pin matches only if its flags contain every bit of Control_Function. The result is
            // null when no listed pin matches.
            return allItems.FirstOrDefault(item => (item.Control_Functions & Control_Function) == Control_Function);
        }

        protected override string Caption_For_None(ComboEditCaptionMode mode)
        {
            return "N/C";
        }

        protected override void OnSelectedItemChanged()
        {
            // The old pin's flag is cleared before the base class updates Selection, so the
            // function moves from one pin to the other.
            if ((Previous_Selected_Value as ComboItem)?.Item != null)
            {
                ((ComboItem)Previous_Selected_Value).Item.Control_Functions &= ~Control_Function;
            }

            base.OnSelectedItemChanged();
            if (!Selection.Is_None)
            {
                Selection.Item.Control_Functions |= Control_Function;
            }
        }

        protected override string Caption_Fixed(ComboEditCaptionMode mode, Si5332PinConfig item)
        {
            return item.Name;
        }
    }
}
