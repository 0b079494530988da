/*
 * Combo box of the functions a GPIO pin can take. It writes the chosen function's Py_ID back into
 * the design's pin-to-function map. Bind fills the list: a fixed-function pin gets only its fixed
 * function, and any other pin gets every function assignable to it, with the current assignment
 * preselected. Bind must run before any caption or selection callback, because those read the
 * stored design and pin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.GPIO
   {
   class Si55xxGPIOPinFunctionSelector:NoneCaptionedComboEditControl<string>
      {
      
      
      private Si55xxDesign _design;
      private Si55xxGPIOPinInfo _pin_info;
        //Constructor
          public Si55xxGPIOPinFunctionSelector()
         : base()
            {
            }

         //Design access
         private Si55xxGPIOConfig Config
            {
            get { return _design.Config.GPIO; }
            }

         public void Bind(Si55xxDesign design, Si55xxGPIOPinInfo pinInfo)
         {
            _design = design;
            _pin_info = pinInfo;

            Auto_Set_Input_Needed = false;

            if (pinInfo.Is_Fixed_Function)
               {
               var items = new[] { pinInfo.Fixed_Function };
               Init(items, false, false, items[0]);
               }
            else
               {
               List<String> compatible_items = new List<string>();
               // Items are Py_ID strings, not function objects; Caption_Fixed maps each ID back to
               // its function for display.
               foreach (Si55xxGPIOFunction f in Config.All_Functions)
                  if (f.Is_Assignable_To(pinInfo))
                     compatible_items.Add(f.Py_ID);

               // Config.Function returns null when the pin has no function assigned, and ?. then
               // passes null as the initial selection.
               Init(compatible_items, true, false, Config.Function(pinInfo)?.Py_ID);
               }

         }

         protected override string Caption_For_None(ComboEditCaptionMode mode)
         {
            return "NONE";
         }

         protected override String Caption_Fixed(ComboEditCaptionMode mode, string item)
            {
            if (_pin_info.Is_Fixed_Function)
               return item;

            // A linear search runs for each caption. An ID that matches no function falls through
            // to the same "NONE" text used for the empty choice.
            Si55xxGPIOFunction gpioFunction = Config.All_Functions.FirstOrDefault(gpio => (gpio.Py_ID == item));

            if (gpioFunction != null)
               return gpioFunction.Label + " - " + gpioFunction.Descr_Long;

            return "NONE";
            }

         protected override void OnSelectedItemChanged()
            {
            base.OnSelectedItemChanged();

            // A fixed pin's function is never written to the map. For other pins, a cleared
            // selection stores null under the pin's Py_ID.
            if (!_pin_info.Is_Fixed_Function)
               Config.Pin_To_Function[_pin_info.Py_ID] = Selection?.Item;
            }
      }
   }
