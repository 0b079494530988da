/*
 * Turns one text edit item and its value, such as "Input2_OOF_SettingsFast.OOFClearThreshold" with
 * "5", into a pending change to one clock input's OOF threshold. Is_Supported_Item and
 * Item_Keywords let a caller test an item name against the four supported stems before building an
 * edit. The constructor checks the whole request against the design: the input exists, it is
 * assigned to the given PLL and no other, the value parses, the matching OOF mode is enabled and
 * the value is in range. It then keeps the value in one nullable field. Apply later copies that
 * field into the design's input configuration, so the constructor must run against the same design
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public class Si538xInputConfigEdit : IDesignEditWithApply
    {
        /// <summary>
        /// Input number taken from the item name. The constructor resolves it through the name
        /// "Input" + Index, while Apply uses it as an integer index into Inputs.
        /// </summary>
        public int Index;

        /// <summary>
        /// A constructor call sets at most one of these four fields, the one whose stem matched.
        /// The others stay null, and Apply skips them.
        /// </summary>
        public double? Precision_OOF_Trigger_Threshold;
        public double? Precision_OOF_Clear_Threshold;
        public int? Fast_OOF_Trigger_Threshold;
        public int? Fast_OOF_Clear_Threshold;

        private static string Precision_OOF_Trigger_Threshold_Keyword = "Precision_OOF_Trigger_Threshold";
        private static string Precision_OOF_Clear_Threshold_Keyword = "Precision_OOF_Clear_Threshold";
        private static string Fast_OOF_Trigger_Threshold_Keyword = "Fast_OOF_Trigger_Threshold";
        private static string Fast_OOF_Clear_Threshold_Keyword = "Fast_OOF_Clear_Threshold";

        private static string Enable_Keyword = "Enable";
        private static string Description_Keyword = "Description";
        private static string Validation_Frequency_Select_Keyword = "Validation_Frequency_Select";


        public Si538xInputConfigEdit(Si538xDesign design, Int32 pll_i,
                                     String item, String value)
        {
            // Uppercasing lets the literal INPUT in the regex match any casing of the prefix. The
            // stem comparisons below ignore case anyway.
            item = item.ToUpperInvariant();

            // The match is not anchored. For "Input2_OOF_SettingsFast.OOFClearThreshold" the index
            // group is "2" and the stem group is "OOF_SETTINGSFAST.OOFCLEARTHRESHOLD".
            Match m1 = Regex.Match(item, @"INPUT(?<index>\d+)_(?<stem>[A-Za-z\d_\.]+)");
            if (!m1.Success) throw new AGL("Unrecognized input config item: {0}", item);

            String stem = m1.Result("${stem}");


            // A digit run too large for Int32 makes Parse throw OverflowException here instead of
            // AGL.
            Index = Int32.Parse(m1.Result("${index}"));
            String input_name = "Input" + Index.ToString();

            Si538xClockInputConfig input_item = design.Config.Inputs[input_name];
            if (input_item == null) throw new AGL("Input {0} does not exist", input_name);

            {
                // The count is checked before indexing, so an index past the end surfaces as
                // ArgumentOutOfRangeException naming pll_i rather than a list indexing error.
                if (pll_i >= design.Config.PLLs.Count) throw new ArgumentOutOfRangeException("pll_i");
                Si538xPLLConfig pll = design.Config.PLLs[pll_i];

                // Only an input already assigned to the PLL being edited may be changed.
                if (!input_item.Is_Assigned_To_PLL(pll_i)) throw new AGL("Input item {0} is not assigned to pll {1} so you can not edit it",
                                                                         input_name, pll.Name);

                List<Si538xPLLConfig> assigned_to_plls = input_item.PLLs_Assigned_To();

                // An input shared by two or more PLLs is refused as well. The message lists every
                // PLL it feeds.
                if (assigned_to_plls.Count() > 1) throw new AGL("Unable to process edit item {0} for input {1}." +
                                                                " The soft prohibit setting is conflicting" +
                                                                " because the input is being used by multiple" +
                                                                " PLLs ({2})",
                                                                item,
                                                                input_name,
                                                                assigned_to_plls.Select(x => x.Name).LZ(", "));


                // The value is parsed before the stem is examined. An unknown stem with an
                // unparsable value therefore reports the bad value, not the unknown item.
                Double? v = value.HA();

                if (!v.HasValue) throw new AGL("Invalid value {1} for input monitoring edit item {0}",
                                               item, value);

                // Each branch follows the same steps: require the matching OOF mode to be enabled,
                // check the value against the input's own range for that threshold, then store it.
                if      (String.Equals(stem, "OOF_SettingsPrecision.OOFTriggerThreshold", StringComparison.OrdinalIgnoreCase))
                {
                    if (!input_item.OOF.Precision_OOF_Enable) throw new AGL("The input {0} does not have OOF enabled so you can not edit the OOF setting",
                                                                            Index);

                    if (!input_item.OOF.Precision_OOF_Trigger_Threshold_Range.Contains(v.Value))
                        throw new AGL("Illegal value for input item {0} with value {1}",
                                      item, v);
                    Precision_OOF_Trigger_Threshold = v;
                }
                else if (String.Equals(stem, "OOF_SettingsPrecision.OOFClearThreshold", StringComparison.OrdinalIgnoreCase))
                {
                    if (!input_item.OOF.Precision_OOF_Enable) throw new AGL("The input {0} does not have OOF enabled so you can not edit the OOF setting",
                                                                            Index);

                    if (!input_item.OOF.Precision_OOF_Clear_Threshold_Range.Contains(v.Value))
                        throw new AGL("Illegal value for input item {0} with value {1}",
                                      item, v);
                    Precision_OOF_Clear_Threshold = v;
                }
                else if (String.Equals(stem, "OOF_SettingsFast.OOFTriggerThreshold", StringComparison.OrdinalIgnoreCase))
                {
                    if (!input_item.OOF.Fast_OOF_Enable) throw new AGL("The input {0} does not have OOF enabled so you can not edit the OOF setting",
                                                                       Index);


                    // The range check uses the double before truncation. An in-range 3.7 passes
                    // here and is stored as 3 by the cast below.
                    if (!input_item.OOF.Fast_OOF_Trigger_Threshold_Range.Contains(v.Value))
                        throw new AGL("Illegal value for input item {0} with value {1}",
                                      item, v);
                    Fast_OOF_Trigger_Threshold = (Int32)v.Value;
                }
                else if (String.Equals(stem, "OOF_SettingsFast.OOFClearThreshold", StringComparison.OrdinalIgnoreCase))
                {
                    if (!input_item.OOF.Fast_OOF_Enable) throw new AGL("The input {0} does not have OOF enabled so you can not edit the OOF setting",
                                                                       Index);

                    if (!input_item.OOF.Fast_OOF_Clear_Threshold_Range.Contains(v.Value))
                        throw new AGL("Illegal value for input item {0} with value {1}",
                                      item, v);
                    Fast_OOF_Clear_Threshold = (Int32)v.Value;
                }
                else
                {
                    // Reached when the item fits the regex but its stem is none of the four
                    // supported ones.
                    throw new AGL("Unrecognized input config item: {0}", item);
                }
            }
        }

        /// <summary>
        /// The prefix before the keyword may be any run of letters and digits, and case is ignored.
        /// "Foo_OOF_SettingsFast.OOFClearThreshold" passes here, but the constructor still rejects
        /// it because it requires INPUT followed by digits.
        /// </summary>
        public static bool Is_Supported_Item(string item)
        {
            return Item_Keywords().Any((keyword) => System.Text.RegularExpressions.Regex.IsMatch(item, @"^([a-z\d]+)_" + keyword + @"$", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
        }

        /// <summary>
        /// These are the same four stems the constructor branches on. A new stem needs a branch
        /// there and a field written by Apply.
        /// </summary>
        public static IEnumerable<String> Item_Keywords()
        {
            yield return "OOF_SettingsPrecision.OOFTriggerThreshold";
            yield return "OOF_SettingsPrecision.OOFClearThreshold";


            //FastOOF
            yield return "OOF_SettingsFast.OOFTriggerThreshold";
            yield return "OOF_SettingsFast.OOFClearThreshold";
        }
        


        /// <summary>
        /// The cast throws InvalidCastException for any other design type. Only fields holding a
        /// value are written, so an edit changes just the threshold it was built for.
        /// </summary>
        public void Apply(ISingleDeviceDesign sdesign)
        {
            Si538xDesign design = (Si538xDesign)sdesign;

            Si538xClockInputConfig input_item = design.Config.Inputs[Index];
            
            if (Precision_OOF_Trigger_Threshold.HasValue)    input_item.OOF.Precision_OOF_Trigger_Threshold = Precision_OOF_Trigger_Threshold.Value;
            if (Precision_OOF_Clear_Threshold.HasValue)      input_item.OOF.Precision_OOF_Clear_Threashold = Precision_OOF_Clear_Threshold.Value;

            if (Fast_OOF_Trigger_Threshold.HasValue)   input_item.OOF.Fast_OOF_Trigger_Threshold = Fast_OOF_Trigger_Threshold.Value;
            if (Fast_OOF_Clear_Threshold.HasValue)     input_item.OOF.Fast_OOF_Clear_Threashold = Fast_OOF_Clear_Threshold.Value;

        }
    }
}
