/*
 * Maps the device's digital pins to selectable GPIO functions for one design, then validates,
 * exports and reports that mapping. The pin and function lists are built from the design's current
 * configuration the first time they are read, and then kept; the configuration covers PLLs,
 * inputs, outputs, host interface, die revision and firmware version. The mapping itself is a
 * string dictionary from pin Py_ID to function Py_ID, held through the base class's property
 * helpers. Set_Function writes it by resolving names, and Function, Pins and Assignments turn the
 * stored ids back into the cached objects. Check, Write and Add_To_Report all read the mapping
 * through Assignments or Function(pin). Design must be available before the first read of All_Pins
 * or All_Functions, because those lists are never rebuilt in this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;

using SimpleStringBuilder = A.MGL;
using A;
namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    /// <summary>
    /// Uses the inherited Design and the GP_get/GP_set helpers; IDesignCheck supplies Check, and
    /// IDefineConfig supplies Write and Add_To_Report.
    /// </summary>
    public class Si55xxGPIOConfig:Si55xxNotifyPropertyChanged, IDesignCheck,PyCBProEngine.IDefineConfig
    {
        #region fields
        /// <summary>
        /// Holds the same text as the Pin_To_Function property's name.
        /// </summary>
        public static string Pin_To_Function_Key = "Pin_To_Function";

        //create all_function and all_pins lists only once...
        private Si55xxGPIOFunction[] _all_functions;
        /// <summary>
        /// Filled by the All_Pins getter on first read; Set_Design does not reset it.
        /// </summary>
        private Si55xxGPIOPinInfo[] _all_pins;
        #endregion

        /// <summary>
        /// Leaves Design and Pin_To_Function unset; Set_Design can supply the design afterwards.
        /// </summary>
        public Si55xxGPIOConfig(){}

        public Si55xxGPIOConfig(Si55xxDesign design):base(design)
        {
            // Every pin gets a key with an empty value, meaning unassigned. Function(pin) indexes
            // the dictionary directly and relies on each pin having a key.
            Pin_To_Function = new PinToFunctionDictionary();
            // Reading All_Pins here builds the pin cache, so the design passed to the base
            // constructor must already expose Config.Host and Config.Outputs.
            foreach(Si55xxGPIOPinInfo pin in All_Pins)
            {
                Pin_To_Function[pin.Py_ID] = "";
            }
        }

        #region properties
        public Si55xxGPIOFunction[] All_Functions
        {
            get
            {
                // The list is built once. For example, take 2 PLLs, 4 inputs,
                // Max_Num_Input_Select_Pins 2 and Num_OE_Groups 2, with die revision N or later
                // and firmware 0.5 or later. That gives 1 INTR + 2 LOL + 2 HOFR + 4 LOS + 4 OOF +
                // 2 DCO + 2 SMS + 1 PHINC + 2 FORCE_HOFR + 4 INSEL + 2 FAIL + 2 OE = 28 functions.
                if (_all_functions == null)
                {
                    _all_functions = _all_functions_internal().ToArray();
                }
                return _all_functions;
            }
        }

        public Si55xxGPIOPinInfo[] All_Pins
        {
            get
            {
                if (_all_pins == null)
                {
                    // The cache is assigned before the duplicate check, so the check runs only
                    // while the list is being built.
                    _all_pins = _all_pins_internal().ToArray();
                    //simple check...
                    if (_all_pins.Select(P => P.Index).Distinct().Count() != _all_pins.Count())
                    {
                        // Pin Index values must be unique across all pins; two pins sharing an
                        // Index raise an exception on that first read.
                        throw new Exception("Duplicate pin index found");
                    }
                }
                return _all_pins;
            }
        }

        /// <summary>
        /// Backed by the base class's property store rather than a field. The keys are pin Py_IDs
        /// and the values are function Py_IDs; null or empty means no function.
        /// </summary>
        public PinToFunctionDictionary Pin_To_Function
        {
            get { return GP_get<PinToFunctionDictionary>(); }
            set { GP_set(value); }
        }

        #endregion

        #region methods
        /// <summary>
        /// Accepts a pin by Name or Py_ID and a function by Cust_ID_Indexed, Label or Py_ID, all
        /// compared without case. It does not stop the same function from going on a second pin;
        /// Check reports that as an error.
        /// </summary>
        public void Set_Function(string pin_name, string function_name)
        {
            Si55xxGPIOPinInfo pin = this.Pin(pin_name);
            if (pin == null)
            {
                // An unknown pin throws before the dictionary is touched, so a failed call leaves
                // the mapping unchanged.
                throw new ArgumentException("Pin name must be a DIGITAL pad name ("+pin_name+")");
            }

            if (string.IsNullOrEmpty(function_name))
            {
                // Stores null rather than the constructor's empty string; Function(pin) treats
                // both as unassigned.
                Pin_To_Function[pin.Py_ID] = null;
            }
            else
            {
                Si55xxGPIOFunction function = this.Function(function_name);
                if (function == null)
                {
                    // An unknown function also throws before any write, so the pin keeps its
                    // previous function.
                    throw new ArgumentException("Unknown function name (" + function_name +")");
                }
                // Stores the function's Py_ID, which Function(pin) later matches exactly and with
                // case.
                Pin_To_Function[pin.Py_ID] = function.Py_ID;
            }
        }

        public Si55xxGPIOPinInfo Pin(string pin_name)
        {
            // Returns the first match in All_Pins order, or null. A null pin_name throws from
            // ToLower.
            return All_Pins.FirstOrDefault(P => P.Name.ToLower() == pin_name.ToLower() || P.Py_ID.ToLower() == pin_name.ToLower());
        }

        public Si55xxGPIOFunction Function(string function_name)
        {
            // Indexed functions such as PLLn_INSEL and FAIL share one Cust_ID across indices, so
            // this matches Cust_ID_Indexed instead. Otherwise the first function in build order
            // would win for every index.
            return All_Functions.FirstOrDefault(P => P.Cust_ID_Indexed.ToLower() == function_name.ToLower() || P.Label.ToLower() == function_name.ToLower() || P.Py_ID.ToLower() == function_name.ToLower());
        }

        public Si55xxGPIOFunction Function(Si55xxGPIOPinInfo pin)
        {
            // Indexes the dictionary directly, so the pin must have a key; the constructor seeds
            // one for every pin.
            string func_py_id = this.Pin_To_Function[pin.Py_ID];
            if (string.IsNullOrEmpty(func_py_id)) return null;
            else{
                // Exact Py_ID match. It returns the instance from the cached All_Functions array,
                // which lets callers compare results by reference.
                return All_Functions.FirstOrDefault(P => P.Py_ID == func_py_id);
            }
        }

        /// <summary>
        /// A lazy sequence: the mapping is read again each time it is enumerated, so it reflects
        /// changes made after the call.
        /// </summary>
        public IEnumerable<Si55xxGPIOPinInfo> Pins(Si55xxGPIOFunction func)
        {
            foreach (Si55xxGPIOPinInfo pin in All_Pins)
            {
                // Both sides come from the same cached function array, so a pin matches only when
                // its stored Py_ID resolves to func itself.
                if (this.Function(pin) == func) yield return pin;
            }
        }

        /// <summary>
        /// Pairs a pin with its resolved function; Assignments produces these for Check, Write and
        /// _add_pin_errors.
        /// </summary>
        public class PinAndFunction
        {
            public Si55xxGPIOPinInfo Pin;
            public Si55xxGPIOFunction Function;
        }

        /// <summary>
        /// Returns enumeration of PinAndFunction struct for all pins that have functions
        /// assigned
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PinAndFunction> Assignments()
        {
            // Lazy and in All_Pins order. Each enumeration resolves every pin again, and pins with
            // no or unresolvable function are skipped.
            foreach (Si55xxGPIOPinInfo pin in All_Pins)
            {
                Si55xxGPIOFunction func = this.Function(pin);
                if (func != null)
                {
                    yield return new PinAndFunction { Pin=pin, Function=func};
                }
            }
        }

        /// <summary>
        /// Returns a list of function that are NOT assigned to a pin...
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Si55xxGPIOFunction> Unnassigned_Functions()
        {
            // items is lazy, so Any re-runs Assignments for every function. The cost is functions
            // times pins, for example 28 × 11 lookups.
            IEnumerable<PinAndFunction> items = this.Assignments();
            foreach (Si55xxGPIOFunction function in All_Functions)
            {
                if (!items.Any(P => P.Function == function))
                {
                    yield return function;
                }
            }
        }

        /// <summary>
        /// Returns a list of all pins that have the specified function id assigned.
        /// If there is no such function, an ArgumentException will be thrown
        /// </summary>
        /// <param name="func_py_id"></param>
        /// <returns></returns>
        public IEnumerable<Si55xxGPIOPinInfo> Pins(string func_py_id)
        {
            // Exact Py_ID match, unlike the case-insensitive Function(string).
            Si55xxGPIOFunction func = this.All_Functions.FirstOrDefault(F => F.Py_ID == func_py_id);
            if (func == null)
            {
                throw new ArgumentException("Unknown function id:" + func_py_id);
            }
            // This method does not yield itself, so an unknown id throws at call time, not when
            // the result is enumerated.
            return Pins(func);
        }

        /// <summary>
        /// Fetches a list of indexed function cust ids(1,2,3,...)
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> Indexed_Funcion_Cust_IDs()
        {
            // Distinct merges the per-index entries that share one Cust_ID. For example,
            // PLL0_INSEL at index 0 and index 1 produce one string. Which functions count as
            // Indexed is decided by the function type.
            return All_Functions.Where(F => F.Indexed).Select(F => F.Cust_ID).Distinct();
        }
        /// <summary>
        /// Produces one id per input-select slot, suffixed INSEL0 up to
        /// INSEL(Max_Num_Input_Select_Pins − 1). A maximum of 0 yields nothing.
        /// </summary>
        public IEnumerable<string> Input_Select_Py_IDs(Si55xxPLLID pll_id)
        {
            for (int i = 0; i < this.Design.Meta.Max_Num_Input_Select_Pins; i++)
            {
                yield return string.Format("PLL{0}_INSEL{1}", pll_id, i);
            }
        }
        #endregion

        #region internal methods

        //creates a list of all available functions
        private IEnumerable<Si55xxGPIOFunction> _all_functions_internal()
        {
            // INTR is offered only when the die revision for writing is N or later, so older
            // revisions never list it.
            if (this.Design.Die_Revision_For_Write >= Si55xxDieRevision.N)
            {
                yield return new Si55xxGPIOFunction()
                {
                    Direction         = IODirection.Output,
                    Group             = Si55xxGPIOFunctionGroup.INTR,
                    Design_ID         = "INTR",
                    Cust_ID           = "INTR",
                    Descr_Short       = "Interrupt request. Drives low when in an interrupt state. Can trigger host processor.",
                    Inverted          = true
                };
            }

            #region LOL
            // One LOL function per PLL, in PLLs.Values order. Its PLL reference lets Check warn
            // when that PLL is disabled.
            foreach (Si55xxPLLConfig pll in this.Design.Config.PLLs.Values)
            {
                yield return new Si55xxGPIOFunction()
                {
                    Direction         = IODirection.Output,
                    Group             = Si55xxGPIOFunctionGroup.LOL,
                    Design_ID         = string.Format("LOL{0}",pll.ID),
                    Cust_ID           = string.Format("PLL{0}_LOL",pll.ID),
                    PLL               =  pll,
                    Descr_Short       = pll.User_Name + " Loss Of Lock indicator",
                    Inverted          = true
                };
            }
            #endregion
            #region HOFR
            // HOFR functions mirror the LOL set: one per PLL, also tied to the PLL.
            foreach (Si55xxPLLConfig pll in this.Design.Config.PLLs.Values)
            {
                yield return new Si55xxGPIOFunction()
                {
                    Direction         = IODirection.Output,
                    Group             = Si55xxGPIOFunctionGroup.HOFR,
                    Design_ID         = string.Format("HOFR{0}",pll.ID),
                    Cust_ID           = string.Format("PLL{0}_HOFR",pll.ID),
                    PLL               =  pll,
                    Descr_Short       = pll.User_Name + " HOFR",
                    Inverted          = true
                };
            }
            #endregion
            #region LOS
            // Per input: Design_ID uses the input's Channel, while Cust_ID and the description use
            // its Name.
            foreach (Si55xxInputConfig cfg in this.Design.Config.Inputs)
            {
                yield return new Si55xxGPIOFunction()
                {
                    Direction         = IODirection.Output,
                    Group             = Si55xxGPIOFunctionGroup.LOS,
                    Design_ID         = string.Format("LOS{0}",cfg.Channel),
                    Cust_ID           = cfg.Name + "_LOS",
                    Descr_Short       = cfg.Name + " Loss Of Signal indicator",
                    Inverted          = true
                };
            }
            #endregion
            #region OOF
            // OOF functions mirror the LOS set, one per input, and carry no PLL.
            foreach (Si55xxInputConfig cfg in this.Design.Config.Inputs)
            {
                yield return new Si55xxGPIOFunction()
                {
                    Direction         = IODirection.Output,
                    Group             = Si55xxGPIOFunctionGroup.OOF,
                    Design_ID         = string.Format("OOF{0}",cfg.Channel),
                    Cust_ID           = cfg.Name + "_OOF",
                    Descr_Short       = cfg.Name + " Out Of Frequency indicator",
                    Inverted          = true
                };
            }
            #endregion

            // FRST and FINC are always listed; Check requires them to be assigned together or not
            // at all.
            yield return new Si55xxGPIOFunction()
            {
                Direction         = IODirection.Input,
                Group             = Si55xxGPIOFunctionGroup.DCO,
                Cust_ID           = "FRST",
                Descr_Short       = "DCO Reset",
                Inverted          = false
            };

            yield return new Si55xxGPIOFunction()
            {
                Direction         = IODirection.Input,
                Group             = Si55xxGPIOFunctionGroup.DCO,
                Cust_ID           = "FINC",
                Descr_Short       = "DCO Frequncy increment",
                Inverted          = false
            };

            #region SMS: ALIGN_NOW

            // System.Version comparison: 0.5.0 or 0.6 pass, 0.4.9 does not.
            bool sms = this.Design.Firmware_Version >= new Version(0, 5);

            if (sms)
            {
                yield return new Si55xxGPIOFunction()
                {
                    Direction         = IODirection.Input,
                    Group             = Si55xxGPIOFunctionGroup.SYNC,
                    Cust_ID           = "SMS_ALIGN_NOW",
                    Descr_Short       = "SMS: Aling Now. (SMS PPS Reset)",
                    Inverted          = true
                };
                // The callback limits this second align-now function to pins named GPIO1 or GPIO2
                // wherever the callback is consulted.
                yield return new Si55xxGPIOFunction()
                {
                    Direction         = IODirection.Input,
                    Group             = Si55xxGPIOFunctionGroup.SYNC,
                    Cust_ID           = "SMS_ALIGN_NOW2",
                    Descr_Short       = "SMS: Aling Now. duplicate",
                    Inverted          = true,
                    IsEnabled_Check_Callback = (P) => P.Name == "GPIO1" || P.Name == "GPIO2"
                };
            }

            #endregion

            yield return new Si55xxGPIOFunction()
            {
                Direction         = IODirection.Input,
                Group             = Si55xxGPIOFunctionGroup.PHASE,
                Cust_ID           = "PHINC",
                Descr_Short       = "Inc electrical phase of all outputs",
                Inverted          = true
            };

            #region FORCE_HOFRx

            // One FORCE_HOFR input per PLL, tied to that PLL so the disabled-PLL warning in Check
            // covers it.
            foreach(Si55xxPLLConfig pll in this.Design.Config.PLLs.Values)
            {
                yield return new Si55xxGPIOFunction()
                {
                    Direction         = IODirection.Input,
                    Group             = Si55xxGPIOFunctionGroup.FORCE_HOFR,
                    Cust_ID           = string.Format("PLL{0}_FORCE_HOFR",pll.ID),
                    PLL               =  pll,
                    Descr_Short       =  "Force PLL to update HOFR: " + pll.User_Name,
                    Inverted          =  true
                };
            }
            #endregion
            #region INSELx
            foreach (Si55xxPLLConfig pll in this.Design.Config.PLLs.Values)
            {
                // INSEL functions for one PLL share a Cust_ID and differ only by Index. For
                // example, 2 PLLs with a maximum of 3 give 6 functions. _add_pin_errors relies on
                // this grouping.
                for (int i = 0; i < this.Design.Meta.Max_Num_Input_Select_Pins; i++)
                {
                    yield return new Si55xxGPIOFunction()
                    {
                        Direction         = IODirection.Input,
                        Group             = Si55xxGPIOFunctionGroup.INSEL,
                        Cust_ID           = string.Format("PLL{0}_INSEL", pll.ID),
                        Index             = i,
                        PLL               = pll,
                        Descr_Short       = "Input Selection of PLL " + pll.User_Name,
                        Inverted          = false
                    };
                }
            }
            #endregion
            #region INx_FAIL
            // FAIL is not per PLL: there are Max_Num_Input_Select_Pins of them, each with Cust_ID
            // FAIL and its own Index. Check compares how many are assigned with
            // Num_Input_Select_Pins_Needed().
            for (int i = 0; i < this.Design.Meta.Max_Num_Input_Select_Pins; i++)
            {
                yield return new Si55xxGPIOFunction()
                {
                    Direction         = IODirection.Input,
                    Group             = Si55xxGPIOFunctionGroup.IN_FAIL,
                    Cust_ID           = "FAIL",
                    Index             = i,
                    Descr_Short       =  "Force clock input failure",
                    Inverted          =  false
                };
            }
            #endregion
            #region OEx
            // One OE function per output-enable group, named OE0, OE1 and so on. No groups means
            // no OE functions.
            for (int i = 0; i < this.Design.Meta.Num_OE_Groups; i++)
            {
                yield return new Si55xxGPIOFunction()
                {
                    Direction         = IODirection.Input,
                    Group             = Si55xxGPIOFunctionGroup.OE,
                    Cust_ID           = string.Format("OE{0}",i),
                    Descr_Short       = string.Format("Output Enable {0}",i),
                    Inverted          = true
                };
            }
            #endregion
        }

        //creates a list of all available physical pins
        private IEnumerable<Si55xxGPIOPinInfo> _all_pins_internal()
        {
            // The label callbacks capture host and read it when they are called. Suffixes
            // therefore follow later host-interface changes even though the pin array itself is
            // cached.
            Si55xxHostInterfaceConfig host = this.Design.Config.Host;

            // Outputs are looked up by name when each open-drain pin is built, and the driver is
            // kept on the pin.
            Si55xxDesignClockOutputConfigList outputs = this.Design.Config.Outputs;

            // Index values here must stay unique across all pins, or the All_Pins getter throws.
            yield return new Si55xxGPIOPinInfo()
            {
                Name = "GPIO0",
                Type = Si55xxGPIOPinType.DIGPAD,
                Index = 9,
                CEVB_Pin_ID = Si55xxPinID.GPIO0,
                EEVB_Pin_ID = Si55xxPinID.GPIO0,
                Supports_GPO = true,
                Supports_GPI = true,
                Label_Suffix_Callback = () =>
                        {
                            // The three GPIO0–GPIO2 suffixes appear only when the secondary SPI is
                            // enabled; otherwise there is no suffix.
                            if (!host.Enable_Secondary_SPI) return "";
                            else return " (SPI_SDIO, Primary I2C SCL)";
                        }
            };

            yield return new Si55xxGPIOPinInfo()
            {
                Name = "GPIO1",
                Type = Si55xxGPIOPinType.DIGPAD,
                Index = 14,
                CEVB_Pin_ID = Si55xxPinID.GPIO1,
                EEVB_Pin_ID = Si55xxPinID.GPIO1,
                Supports_GPO = true,
                Supports_GPI = true,
                Label_Suffix_Callback = () =>
                        {
                            if (!host.Enable_Secondary_SPI) return "";
                            else return " (SPI_SDO, Primary I2C A1)";
                        }
            };

            yield return new Si55xxGPIOPinInfo()
            {
                Name = "GPIO2",
                Type = Si55xxGPIOPinType.DIGPAD,
                Index = 15,
                CEVB_Pin_ID = Si55xxPinID.GPIO2,
                EEVB_Pin_ID = Si55xxPinID.GPIO2,
                Supports_GPO = true,
                Supports_GPI = true,
                Label_Suffix_Callback = () =>
                        {
                            if (!host.Enable_Secondary_SPI) return "";
                            else return " (SPI_NCS, Primary I2C A2)";
                        }
            };

            yield return new Si55xxGPIOPinInfo()
            {
                Name = "GPIO3",
                Type = Si55xxGPIOPinType.DIGPAD,
                Index = 2,
                CEVB_Pin_ID = Si55xxPinID.GPIO3,
                EEVB_Pin_ID = Si55xxPinID.GPIO3,
                Supports_GPO = true,
                Supports_GPI = true,
                Label_Suffix_Callback = () =>
                    {
                        // SPI4Wire gives an SPI suffix. I2C gives one only when A1 is enabled.
                        // SPI3Wire and any other mode fall through to no suffix.
                        if (host.Mode == Si55xxHostInterfaceModeID.SPI4Wire)
                        {
                            return " (SPI_MODE1_3)";
                        }
                        else if (host.Mode == Si55xxHostInterfaceModeID.I2C)
                        {
                            if (host.Enable_A1)
                            {
                                return " (Primary I2C A1)";
                            }
                        }
                        return "";
                    }
            };

            // No CEVB_Pin_ID or EEVB_Pin_ID is set for this pin, so those keep their default
            // values.
            yield return new Si55xxGPIOPinInfo()
            {
                Name = "GPIO4_OUT9",
                Type = Si55xxGPIOPinType.DIGPAD,
                Index = 18,
                Supports_GPO = true,
                Supports_GPI = true,
                Label_Suffix_Callback = () =>
                    {
                        // The suffix depends on the host mode: SPI3Wire, SPI4Wire and I2C each
                        // name a different role, and any other mode has none.
                        if (host.Mode == Si55xxHostInterfaceModeID.SPI3Wire)
                        {
                            return " (SPI_CLK)";
                        }
                        else if (host.Mode == Si55xxHostInterfaceModeID.SPI4Wire)
                        {
                            return " (SPI_SCLK)";
                        }
                        else if (host.Mode == Si55xxHostInterfaceModeID.I2C)
                        {
                            return " (I2C_SCL)";
                        }
                        return "";
                    }
            };

            yield return new Si55xxGPIOPinInfo()
            {
                Name = "GPIO5_OUT10",
                Type = Si55xxGPIOPinType.DIGPAD,
                Index = 19,
                Supports_GPO = true,
                Supports_GPI = true,
                Label_Suffix_Callback = () =>
                    {
                        // In either SPI mode this callback returns the pin's own name, not a
                        // bracketed role.
                        if (host.Mode == Si55xxHostInterfaceModeID.SPI3Wire || host.Mode == Si55xxHostInterfaceModeID.SPI4Wire)
                        {
                            return "GPIO5_OUT10";
                        }
                        else if (host.Mode == Si55xxHostInterfaceModeID.I2C)
                        {
                            return " (I2C_SDA)";
                        }
                        return "";
                    }
            };

            yield return new Si55xxGPIOPinInfo()
            {
                Name = "GPIO6_OUT11",
                Type = Si55xxGPIOPinType.DIGPAD,
                Index = 1,
                Supports_GPO = true,
                Supports_GPI = true,
                Label_Suffix_Callback = () =>
                    {
                        // Either SPI mode marks the data pin. In I2C mode a suffix appears only
                        // when A0 is enabled.
                        if (host.Mode == Si55xxHostInterfaceModeID.SPI3Wire || host.Mode == Si55xxHostInterfaceModeID.SPI4Wire)
                        {
                            return " (SPI_SDIO)";
                        }
                        else if (host.Mode == Si55xxHostInterfaceModeID.I2C)
                        {
                            if(host.Enable_A0) return " (Primary I2C A0)";
                        }
                        return "";
                    }
            };

            // Open-drain pins accept inputs only and carry an Output driver. For pins whose Is_OD
            // is set, Check reads Output.Supply_Group, so Output must be present.
            yield return new Si55xxGPIOPinInfo()
            {
                Name = "GPIO7_OUT6",
                Type = Si55xxGPIOPinType.OD,
                Index = 12,
                Output = outputs["GPIO7_OUT6"],
                CEVB_Pin_ID = Si55xxPinID.OUT6_GPI,
                EEVB_Pin_ID = Si55xxPinID.OUT6_GPI,
                Supports_GPO = false,
                Supports_GPI = true
            };

            // Uses the same GPIO7_OUT6 output as the previous pin, so both pins follow that one
            // driver's supply group in Check.
            yield return new Si55xxGPIOPinInfo()
            {
                Name = "GPIO8_OUT6B",
                Type = Si55xxGPIOPinType.OD,
                Index = 13,
                Output = outputs["GPIO7_OUT6"],
                CEVB_Pin_ID = Si55xxPinID.OUT6b_GPI,
                EEVB_Pin_ID = Si55xxPinID.OUT6b_GPI,
                Supports_GPO = false,
                Supports_GPI = true
            };

            yield return new Si55xxGPIOPinInfo()
            {
                Name = "GPIO19_OUT11",
                Type = Si55xxGPIOPinType.OD,
                Index = 22,
                Output = outputs["GPIO19_OUT11"],
                CEVB_Pin_ID = Si55xxPinID.OUT11_GPI,
                EEVB_Pin_ID = Si55xxPinID.OUT11_GPI,
                Supports_GPO = false,
                Supports_GPI = true
            };

            // Likewise shares the GPIO19_OUT11 output with the pin before it.
            yield return new Si55xxGPIOPinInfo()
            {
                Name = "GPIO20_OUT11B",
                Type = Si55xxGPIOPinType.OD,
                Index = 23,
                Output = outputs["GPIO19_OUT11"],
                CEVB_Pin_ID = Si55xxPinID.OUT11b_GPI,
                EEVB_Pin_ID = Si55xxPinID.OUT11b_GPI,
                Supports_GPO = false,
                Supports_GPI = true
            };
        }


        #endregion
        
        #region private methods: pin checks
        /// <summary>
        /// Checks one indexed function group, found by Cust_ID, against the number of slots needed
        /// (max). For example, with max 2, indices 0–2, and indices 0 and 2 assigned: index 2 is
        /// invalid because 2+1 &gt; 2, and index 1 is missing. That produces two warnings.
        /// </summary>
        private void _add_pin_errors(string py_id, int max, string pin_pretty,DesignCheckResult res)
        {
            // func is used only for its Cust_ID in the message. A Cust_ID absent from the function
            // list throws, so callers must pass ids exactly as built in _all_functions_internal.
            Si55xxGPIOFunction func = All_Functions.Where(F => F.Cust_ID == py_id).FirstOrDefault();
            if (func == null)
            {
                throw new ArgumentException(py_id + " ID NOT REGISTERED IN '_all_functions' List!!!");
            }

            // found is lazy; each Contains below re-runs Assignments.
            IEnumerable<Si55xxGPIOFunction> found =this.Assignments().Where(P => P.Function.Cust_ID == py_id).Select(P=>P.Function);
            // If no function of the group is assigned, nothing is reported here. Check's INSEL
            // branch warns separately when pins are needed but none are mapped.
            if (!found.Any()) return;

            List<string> missing = new List<string>();
            List<string> invalid = new List<string>();

            foreach (Si55xxGPIOFunction f in this.All_Functions.Where(F => F.Cust_ID == py_id))
            {
                if (f.Index + 1 > max)
                {
                    if (found.Contains(f)) invalid.Add(f.Label);
                }
                else
                {
                    if (!found.Contains(f)) missing.Add(f.Label);
                }
            }
            if (invalid.Any())
            {
                DesignCheckIssue issue = res.Add_Warning(PlanCalc.THEORETICAL, string.Format("Only {0} {1} functions are valid => "+
                             "the currently invalid {2} functions: {3}",max,func.Cust_ID,pin_pretty,string.Join(", ", invalid)));
            }
            if (missing.Any())
            {
                string wrong_pins = string.Join(", ",found.Select(F=>F.Label));
                DesignCheckIssue issue = res.Add_Warning(PlanCalc.THEORETICAL, "The currently assigned functions '" +
                             wrong_pins + "' should be '"+string.Join(", ", missing)+"' or other allowed assignments for " +
                             pin_pretty + " => correct the function assignment(s)");
            }
        }
        #endregion
        #region IDesignCheck Members

        /// <summary>
        /// With ignore_incomplete_data_entry set, every check is skipped and an empty result is
        /// returned. Otherwise it adds SAVE_DISABLE errors for duplicate mappings, open-drain
        /// limits and unpowered drivers, and THEORETICAL issues for the pairing, count and
        /// PLL-state rules.
        /// </summary>
        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult res = new DesignCheckResult();
            if (ignore_incomplete_data_entry) return res;

            //1) Each function can only be mapped to one pin
            foreach (Si55xxGPIOFunction function in this.All_Functions)
            {
                // Pins is lazy, so the Count and the later name join each enumerate the pins
                // again.
                IEnumerable<Si55xxGPIOPinInfo> pins = this.Pins(function);
                int count = pins.Count();
                if (count > 1)
                {
                    DesignCheckIssue issue = res.Add_Error(PlanCalc.SAVE_DISABLE, string.Format(function.Label + 
                        "' function maps to multiple pins: {0}", string.Join(", ",pins.Select(p=>p.Name))));
                }
            }

            // Pins(string) throws if no function has exactly this Py_ID.
            bool cfg0 = this.Pins("FRST").Any();
            bool cfg1 = this.Pins("FINC").Any();

            // Exactly one of FRST and FINC assigned gives an error; both or neither give none.
            if (cfg0 && !cfg1)
            {
                DesignCheckIssue issue = res.Add_Error(PlanCalc.THEORETICAL, "SPI_SDIO has been assigned to a pin, but the " +
                    "SPI_SDO pin has not seen assigned to anything");
            }
            if (!cfg0 & cfg1)
            {
                DesignCheckIssue issue = res.Add_Error(PlanCalc.THEORETICAL, "SPI_SDO has been assigned to a pin, but the " +
                    "SPI_SDIO pin has not seen assigned to anything");
            }

            #region 2 open drain pin limits
            // assigned is lazy; each Count and Where below re-reads the mapping.
            IEnumerable<PinAndFunction> assigned = this.Assignments();
            int max_od_outputs = 8;
            // More than 8 open-drain pins carrying output functions is an error that blocks
            // saving; exactly 8 passes.
            if (assigned.Count(P => P.Pin.Is_OD && P.Function.Direction == IODirection.Output) > max_od_outputs)
            {
                res.Add_Error(PlanCalc.SAVE_DISABLE, string.Format("No more than {0} open drain pins can be assigned to output functions", max_od_outputs));
            }
            int max_od_inputs = 8;
            // The same limit of 8 applies separately to open-drain pins with input functions.
            if (assigned.Count(P => P.Pin.Is_OD && P.Function.Direction == IODirection.Input) > max_od_inputs)
            {
                res.Add_Error(PlanCalc.SAVE_DISABLE, string.Format("No more than {0} open drain pins can be assigned to input functions", max_od_inputs));
            }
            #endregion

            //By VDD_Type
            foreach (PinAndFunction assig in this.Assignments().Where(P => P.Pin.Is_OD))
            {
                // Every assigned open-drain pin is checked, whatever the function's direction; a
                // driver whose supply group mode is Off gives an error.
                if (assig.Pin.Output.Supply_Group.Mode == Si55xxOutputGroupModeID.Off)
                {
                    res.Add_Error(PlanCalc.SAVE_DISABLE, "Function " + assig.Function.Label + " has been assigned to " +
                                assig.Pin.Name + ". Output driver " + assig.Pin.Output.Supply_Name + " is defined as a CORE VDD => either a diffferent pin "
                                + "needs to be assigned, or reconfigure this output driver as 1.8/2.5/3.3V VDD via the Plan-Outputs Design Tab");
                }
            }

            // FAIL is checked against the design-wide number of input-select pins needed, not
            // against any single PLL.
            this._add_pin_errors("FAIL", this.Design.Meta.Num_Input_Select_Pins_Needed(), "FAIL: Force clock input failure", res);

            #region 3 INSELx
            // defined means some INSEL function of this PLL is assigned; used means the PLL
            // selects its input by pin. Defined but unused, and used but undefined, each give a
            // warning. Both true, or both false, go to _add_pin_errors, which returns early when
            // nothing is assigned.
            foreach (Si55xxPLLConfig pll in this.Design.Meta.Assigned_PLLs())
            {
                IEnumerable<Si55xxGPIOFunction> input_selects = assigned.Where(P => P.Function.Is_Input_Select(pll.ID)).Select(P => P.Function);
                bool defined = input_selects.Any();
                bool used = pll.Input_Clock_Select.Is_Pin_Select;
                if (defined && !used)
                {
                    string labels = string.Join(", ", input_selects.Select(F => F.Label));
                    res.Add_Warning(PlanCalc.THEORETICAL, labels + " signals are mapped to pins, but PLL " + pll.User_Name +
                        " input select is not pin controlled => investigate the PLL Input tab and the GPIO policy in the PLL Policy Tab");
                }
                else if (!defined & used)
                {
                    DesignCheckIssue issue = res.Add_Warning(PlanCalc.THEORETICAL, 
                        string.Format("There is no GPIO pin assignment for PLL {0} input select => map the PLL{1}_INSEL functions to pins",
                        pll.User_Name, pll.ID));
                }
                else
                {
                    // The Cust_ID format here must match the one in _all_functions_internal, or
                    // _add_pin_errors throws.
                    _add_pin_errors(string.Format("PLL{0}_INSEL", pll.ID), this.Design.Meta.Num_Input_Select_Pins_Needed(pll.ID), pll.User_Name + "'s input select", res);
                }
            }
            #endregion

            #region 4 functions of disabled PLLs
            foreach (PinAndFunction assig in assigned)
            {
                // Functions without a PLL, such as LOS, OOF, OE or FAIL, are skipped.
                if (assig.Function.PLL != null)
                {
                    if (!assig.Function.PLL.Enabled)
                    {
                        DesignCheckIssue issue = res.Add_Warning(PlanCalc.THEORETICAL, "Function " + assig.Function.Label + " has been assigned to " +
                            assig.Pin.Name + ", but PLL " + assig.Function.PLL.User_Name + " is not enabled");
                    }
                }
            }
            #endregion

            return res;
        }
        #endregion

        #region IDefineConfig Members

        /// <summary>
        /// Writes two entries, Function and Invert, under each assigned pin's Py_ID. Pins with no
        /// function write nothing, so any value set earlier for them stays in vars.
        /// </summary>
        public void Write(PyCBProDictionary vars)
        {
            foreach (PinAndFunction assig in this.Assignments())
            {
                vars.Set( assig.Pin.Py_ID + ".Function", assig.Function.Py_ID);
                //look up and fetch the inverted option...
                vars.Set(assig.Pin.Py_ID + ".Invert", assig.Function.Inverted);
            }
        }

        /// <summary>
        /// Lists every pin, not just assigned ones, in All_Pins order, using Name_Long so any
        /// host-interface suffix appears.
        /// </summary>
        public void Add_To_Report(SimpleStringBuilder sb)
        {
            SimpleTable table = new SimpleTable();
            table.Set_Header("Pin Name", "Direction", "Function", "Function Description");

            foreach (var p in this.All_Pins)
            {
                Si55xxGPIOFunction func = Function(p);
                string pin = p.Name_Long;
                string direction, func_name, func_descr;

                if (func == null)
                {
                    string s = "N/A";
                    // An unassigned pin shows N/A in all three columns, except that a pin with a
                    // fixed function shows that function's name.
                    func_descr = func_name = direction = s;
                    if (p.Is_Fixed_Function)
                    {
                        func_name = p.Fixed_Function;
                    }
                }
                else
                {
                    direction = func.Direction_Label;
                    func_name = func.Label;
                    func_descr = func.Descr_Long;
                }

                table.Add_Row(pin, direction, func_name, func_descr);
            }

            // The table is rendered as plain text and appended to sb.
            sb.Append(table.Format(SimpleTable.OutputFormat.Text));
        }

        #endregion

        /// <summary>
        /// Replaces the design only. Pin and function caches built earlier are kept, and so are the
        /// host and outputs captured in pin labels.
        /// </summary>
        internal void Set_Design(Si55xxDesign design)
        {
            this.Design = design;
        }

        #region nested class

        /// <summary>
        /// A named type for the pin-to-function mapping, adding nothing to
        /// SerializableDictionary&lt;string, string&gt;.
        /// </summary>
        public class PinToFunctionDictionary : SerializableDictionary<string, string>
        {
        }

        #endregion
    }
}
