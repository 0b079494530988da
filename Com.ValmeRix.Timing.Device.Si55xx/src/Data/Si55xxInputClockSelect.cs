/*
 * Holds one PLL's reference-input selection: manual or automatic selection, register or pin
 * control of manual selection, auto-revert, and a default input for register control. Several
 * getters first ask a *_Fixed_Value method, which forces a value with a message when the PLL's
 * assigned inputs leave one choice; otherwise they return the stored value. Check validates the
 * selection, and Write emits it into a PyCBProDictionary. PLL is XmlIgnore and left unset by the
 * parameterless constructor, so it must be assigned before Check, Write or the manual-mode members
 * are used, because these dereference it unchecked.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.Solver;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using A;

/******************************************************************************/
/***************************** C L A S S **************************************/
/******************************************************************************/
namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
   [Serializable]
   [VT]
   public class Si55xxInputClockSelect : Si55xxNotifyPropertyChanged, IRead, IDesignCheck
   {
      [Serializable]
      [VT]
      [XmlType(Namespace = "http://www.vendor.example/timing/Si55xx")]
      public enum SelectMode { Manual, Automatic }
      
      public enum ManualMode { Register, Pin }

      public static string Manual_Mode_Key = FNF.ZZ(40629);


      public Si55xxInputClockSelect() { }

      public Si55xxInputClockSelect(Si55xxDesign design, Si55xxPLLConfig pll) : base(design)
      {
         PLL = pll;
         Select_Mode = SelectMode.Automatic;
         Manual_Mode = ManualMode.Register;
         Auto_Revert = true;
      }

      public FixedValue<SelectMode> Select_Mode_Fixed_Value()
      {
         // With exactly one assigned input, that input's STHO.Enable decides: true forces
         // Automatic and false forces Manual. With no PLL, or with zero or several inputs, null
         // means the stored value applies.
         if (Has_STHO_On_Single_Non_ZDB_Input == true) { return new FixedValue<SelectMode>(SelectMode.Automatic, FNF.ZZ(39903) + Get_Single_Non_ZDB_Input().Name + FNF.ZZ(39960)); }
         else if (Has_STHO_On_Single_Non_ZDB_Input == false) { return new FixedValue<SelectMode>(SelectMode.Manual, FNF.ZZ(40043) + Get_Single_Non_ZDB_Input().Name + FNF.ZZ(40102)); }
         else { return null; }
      }

      public SelectMode Select_Mode
      {
         get
         {
            FixedValue<SelectMode> fixed_value = Select_Mode_Fixed_Value();
            if (fixed_value != null) { return fixed_value.Value; }
            else { return SLZ<SelectMode>(Reference_Clock_Select_Key); }
         }
         set
         {
            // A frequency-plan recalculation is requested only when TLZ reports a change and a
            // Design exists that is not constructing or deserializing. A null Design makes the
            // comparison false.
            if (TLZ(Reference_Clock_Select_Key, value))
            {
                if (Design?.Is_Constructing_Or_Deserializing == false)
                {
                    Design.OnFreqPlanNeedsCalc(FNF.ZZ(40179));
                }
            }
         }
      }
      public static string Reference_Clock_Select_Key { get { return FNF.ZZ(40214); } }

      public FixedValue<bool> Auto_Revert_Fixed_Value()
      {
         // Only the single-input, STHO-enabled case forces auto-revert on; a single input without
         // STHO leaves the stored value in effect.
         if (Has_STHO_On_Single_Non_ZDB_Input == true) { return new FixedValue<bool>(true, FNF.ZZ(40237) + Get_Single_Non_ZDB_Input().Name + FNF.ZZ(40318)); }
         else { return null; }
      }

      public bool Auto_Revert
      {
         get
         {
            FixedValue<bool> fixed_value = Auto_Revert_Fixed_Value();
            if (fixed_value != null) { return fixed_value.Value; }
            else { return SLZ<bool>(Auto_Revert_Key); }
         }
         set
         {
             // Unlike Select_Mode, a changed auto-revert requests no frequency-plan recalculation.
             bool a = TLZ(Auto_Revert_Key, value);
         }
      }
      public static string Auto_Revert_Key { get { return FNF.ZZ(40379); } }

      public bool Is_Valid { get { return Check(false).Num_Errors == 0; } }

      public string Manual_Default_Input_Name
      {
         get
         {
            // Outside construction and deserialization, a PLL with exactly one assigned input
            // reports that input's name whatever was stored; the setter still stores the value
            // given.
            if (Design?.Is_Constructing_Or_Deserializing == false)
            {
               if (PLL.Assigned_Inputs(false).Count() == 1)
                  return PLL.Assigned_Inputs(false).First().Name;
            }
            return SLZ<string>(Manual_Default_Input_Name_Key);
         }
         set { TLZ(Manual_Default_Input_Name_Key, value); }
      }
      public static string Manual_Default_Input_Name_Key { get { return FNF.ZZ(40402); } }

      public Si55xxInputConfig Manual_Default_Input { get { return Design.Config.Inputs[Manual_Default_Input_Name]; } }

      public FixedValue<ManualMode> Manual_Mode_Fixed_Value()
      {
         // Zero or one assigned input forces Register, so pin control is selectable only with two
         // or more inputs.
         if (PLL.Assigned_Inputs(false).Count() <= 1) { return new FixedValue<ManualMode>(ManualMode.Register, FNF.ZZ(40453)); }
         else { return null; }
      }

      public ManualMode Manual_Mode
      {
         get
         {
            FixedValue<ManualMode> fixed_value = Manual_Mode_Fixed_Value();
            if (fixed_value != null) { return fixed_value.Value; }
            else { return SLZ<ManualMode>(Manual_Mode_Key); }
         }
         set { TLZ(Manual_Mode_Key, value); }
      }

      [XmlIgnore] public Si55xxPLLConfig PLL { get; set; }

      public bool Is_Pin_Select { get { return Select_Mode == SelectMode.Manual && Manual_Mode == ManualMode.Pin; } }
      
      public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
      {
         DesignCheckResult results = new DesignCheckResult();
         // With two or more inputs under register-controlled manual selection, a default input not
         // among the assigned inputs is an error, unless incomplete data entry is being ignored.
         if (!ignore_incomplete_data_entry)
         {
            if (PLL.Assigned_Inputs(false).Count() > 1)
            {
               if (Select_Mode == SelectMode.Manual && Manual_Mode == ManualMode.Register)
               {
                  if (!PLL.Assigned_Inputs(false).Contains(Manual_Default_Input))
                     results.Add_Error(PlanCalc.Continuable, FNF.ZZ(40652), PLL.User_Name);
               }
            }
         }
         // This warning ignores ignore_incomplete_data_entry: it fires for two or more inputs on a
         // VCO-source PLL while more than one PLL is used.
         if (PLL.Assigned_Inputs(false).Count() > 1)
         {
            if (PLL.Is_VCO_Source)
            {
               if (Design.Meta.Num_PLLs_Used(false) > 1)
               {
                  results.Add_Warning(PlanCalc.Continuable, PLL.User_Name + FNF.ZZ(40832));
               }
            }
         }
         return results;
      }

      public void Write(PyCBProDictionary vars)
      {
         // A PLL with no assigned inputs writes nothing, not even the select bits.
         if (!PLL.Assigned_Inputs(false).Any()) { return; }
         IEnumerable<Si55xxInputClockPLLConfig> collection = PLL.Inputs.Used_Configs_Sorted_By_Priority(false);
         int num = 1;
         // Non-Is_ZDB inputs are numbered from 1 in priority order. For example, if the sorted
         // channels are 2 then 0, SEL{Py_ID}_IN_1 is 2 and SEL{Py_ID}_IN_2 is 0.
         foreach (Si55xxInputClockPLLConfig item in collection.Where(x => !x.Clock.Is_ZDB))
         {
            vars.Set($"SEL{PLL.Py_ID}_IN_{num}", item.Channel);
            num++;
         }
         vars.Set_Bit($"FS_SEL{PLL.ID}", Select_Mode == SelectMode.Manual);

         if (Select_Mode == SelectMode.Manual)
         {
            // The pin and register bits are written as complements, so exactly one is set in
            // manual mode.
            vars.Set_Bit($"IN_MUXSEL_PIN{PLL.ID}", Manual_Mode == ManualMode.Pin);
            vars.Set_Bit($"FS_MUXSEL_REG{PLL.ID}", Manual_Mode == ManualMode.Register);
            
            if (Manual_Mode == ManualMode.Register)
            {
               int val = Manual_Default_Input.Info.Channel;
                vars.Set(string.Format(FNF.ZZ(41154), PLL.ID), val);
                vars.Set(string.Format(FNF.ZZ(41191), PLL.ID), val);
            }
         }
         else if (!Auto_Revert)
         {
            // Automatic selection without auto-revert sets XAR_CONFIG to 0x1F and NO_XAR to 1 for
            // every used input, including Is_ZDB ones, because this loop uses the unfiltered
            // collection.
            vars.Set($"XAR_CONFIG{PLL.ID}", 0x1F);
            foreach (Si55xxInputClockPLLConfig item2 in collection)
            {
               vars.Set($"NO_XAR{PLL.ID}_{item2.Channel}", 1);
            }
         }
      }

      private bool? Has_STHO_On_Single_Non_ZDB_Input
      {
         get
         {
            Si55xxInputConfig singleNonZdbInput = Get_Single_Non_ZDB_Input();
            if (singleNonZdbInput == null) { return null; }
            else { return singleNonZdbInput.STHO.Enable; }
         }
      }

      private Si55xxInputConfig Get_Single_Non_ZDB_Input()
      {
         // A null PLL, or anything other than exactly one input from Assigned_Inputs(false),
         // yields null rather than an exception.
         var inputs = PLL?.Assigned_Inputs(false);
         if (inputs == null || inputs.Count() != 1) { return null; }
         return inputs.First();
      }
   }
}
