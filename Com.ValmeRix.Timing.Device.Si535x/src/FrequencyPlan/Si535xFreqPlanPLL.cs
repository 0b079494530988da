/*
 * Holds one PLL of an Si535x frequency plan: its input, its feedback (M) divider, its VCO
 * frequency and the outputs it drives, all XML-serializable. Planning code hands outputs to a PLL
 * through TransferOutput, CountSolutions or CountMatching, then calls Solve. Solve picks the
 * input's P divider, searches for a VCO frequency that every output can divide down to, and
 * derives M from it. After deserialization, SetPlan must run before the PLL is used, because Plan
 * is not serialized. ApplyToDevice, WriteReport and Replace_Solution then push the solved values
 * to a device, a report or an XML element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using static Free.BigRational;
using NativeInterop;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Misc;

using IReportContext = A.WXK;
namespace Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan
{
    [Serializable]
    [DesignMarker]
    public partial class Si535xFreqPlanPLL
    {
        /// <summary>
        /// Parameterless constructor for XmlSerializer; the placeholder letter 'X' and no features
        /// apply until deserialization fills the fields.
        /// </summary>
        private Si535xFreqPlanPLL() : this('X', ClockOutputFeature.None)
        {
        }

        /// <summary>
        /// Solution fields start null, so WriteReport prints nothing until Solve succeeds.
        /// </summary>
        internal Si535xFreqPlanPLL(char PLLName, ClockOutputFeature PLLFeatures)
        {

            // Start with a default identifier, in case it doesn't get deserialized.
            Identifier = PLLName.ToString();
            Available_Features = PLLFeatures;
            Fvco = null;
            MDivider = null;
            Input = null;

            // Make sure any empty plan is still XML-serializable.
            Outputs = new List<Si535xFreqPlanOutput>();

        }

        /// <summary>
        /// Not serialized, so SetPlan has to restore it after loading.
        /// </summary>
        [XmlIgnore]
        public Si535xFreqPlan Plan { get; set; }

        [XmlAttribute]
        public string Identifier;

        public ClockOutputFeature Available_Features;

        /// <summary>
        /// VCO frequency found by Solve; null when unsolved or cleared.
        /// </summary>
        public RationalFraction Fvco;

        [XmlElement("M")]
        public RationalFraction MDivider;

        public Si535xFreqPlanInput Input;
        public List<Si535xFreqPlanOutput> Outputs;

        /// <summary>
        /// Passed to Set_PLL_M_Divider when the M divider is programmed.
        /// </summary>
        public int Absolute_Pull_Range { get; set; }

        /// <summary>
        /// Appending 'X' makes a null or empty Identifier yield 'X'; otherwise the first character
        /// is upper-cased, so "b" gives 'B'.
        /// </summary>
        public char Normalized_Identifier => char.ToUpper((Identifier + 'X')[0]);

        /// <summary>
        /// ORs together the features of all outputs, then masks the result by what this PLL offers;
        /// with no outputs it is None.
        /// </summary>
        internal ClockOutputFeature Enabled_Features => Available_Features & Outputs.Aggregate(ClockOutputFeature.None, (features, output) => features | output.Features);

        internal RationalFraction Hypothetical_Fvco
        {
            get
            {

                // Seed of 1 makes the result 1 when there are no outputs; otherwise
                // FractionHelper.LCM is folded over every output's planning frequency.
                RationalFraction result = 1;

                foreach (Si535xFreqPlanOutput output in Outputs)
                    result = FractionHelper.LCM(result, output.Planning_Frequency);

                return result;
            }
        }

        /// <summary>
        /// Must run after deserialization: it sets the back-reference, then lets every output and
        /// then the input rebuild their links to the plan.
        /// </summary>
        internal void SetPlan(Si535xFreqPlan plFP)
        {

            Plan = plFP;

            foreach (Si535xFreqPlanOutput output in Outputs)
                output.Post_Deserialize(plFP);

            Input.Post_Deserialize(plFP);

        }

        /// <summary>
        /// Programming order is input, then PLL source and M divider, then the PLL enable field,
        /// then each output; includeInput lets a caller skip the input step.
        /// </summary>
        internal void ApplyToDevice(Si535xEasyDUT plDUT, bool includeInput)
        {

            plDUT.Debug("PLL {0} ...", Normalized_Identifier);

            // Program the input clock,... 
            if (Input != null && includeInput)
                Input.ApplyToDut(plDUT);

            // ... the PLL feedback divider, ...
            if (MDivider != null)
            {
                // The second argument is true only when the input clock type is CLKIN.
                plDUT.Set_PLL_Source(Normalized_Identifier, Input.Input_Clock_Type == InputClockType.CLKIN);
                plDUT.Set_PLL_M_Divider(Normalized_Identifier, MDivider, Enabled_Features, true, Absolute_Pull_Range);
            }

            // ... and enable it.
            Si535xField pllEnableField = AppHelpers.Get<Si535xField>(false, $"PLL{Normalized_Identifier}_EN");

            plDUT.Set(pllEnableField, 2UL);

            // Program the output clocks.
            char plPLLIdentifier = Normalized_Identifier;

            // The normalized letter is captured once and handed to every output so each one is
            // routed to this PLL.
            foreach (Si535xFreqPlanOutput output in Outputs)
                output.ProgramDevice(plPLLIdentifier, plDUT);

        }

        /// <summary>
        /// Writes nothing for an unsolved PLL, that is, when M or Fvco is null. After the PLL
        /// label, depth is incremented so all details sit one level deeper.
        /// </summary>
        internal void WriteReport(IReportWriter odb, int depth, IReportContext viz)
        {

            if (MDivider != null && Fvco != null)
            {

                odb.Node_Label(depth++, "PLL {0}", Normalized_Identifier);
                odb.Node_Label(depth, "Features {0}", Enabled_Features);
                odb.Node_Label(depth, "Fvco {0}", Fvco.ToFreqString());
                odb.Node_Label(depth, "M {0}", MDivider.ToDividerString());

                Input.WriteSummary(odb, depth, viz);

                foreach (Si535xFreqPlanOutput output in Outputs)
                    output.WriteSummary(odb, depth, viz);

            }
        }

        /// <summary>
        /// Returns null and leaves the document unchanged when the destination is null. Otherwise
        /// it removes any existing solution elements of the same name before appending a new one at
        /// the end, so at most one remains.
        /// </summary>
        public XmlElement Replace_Solution(XmlElement xmlDestination)
        {

            XmlElement result = null;

            if (xmlDestination != null)
            {

                // Get rid of old solutions.
                XmlHelper.RemoveAll(xmlDestination.SelectNodes(StringTable.GetString(12711)));

                // Add a new one.
                result = xmlDestination.OwnerDocument.CreateElement(StringTable.GetString(12711));

                // Add input-level solution data.
                XmlElement xmlInput = xmlDestination.OwnerDocument.CreateElement(StringTable.GetString(12971));
                // Stores the integer value of the input clock type as a one-character string.
                XmlHelper.SetAttribute(xmlInput, StringTable.GetString(12982), char.ConvertFromUtf32((int)Input.Input_Clock_Type));
                // A missing phase detector frequency is written as 0.
                XmlHelper.SetAttribute(xmlInput, StringTable.GetString(12989), (Input.PhaseDetectorFrequency ?? 0).ToXmlString());
                XmlHelper.SetAttribute(xmlInput, StringTable.GetString(13010), Input.PDivider.ToString());
                result.AppendChild(xmlInput);

                // Add PLL-level solution data.
                XmlElement xmlPLL = xmlDestination.OwnerDocument.CreateElement(StringTable.GetString(13015));
                // Unsolved Fvco and M are written as 0, so the attributes are always present.
                XmlHelper.SetAttribute(xmlPLL, StringTable.GetString(13032), (Fvco ?? 0).ToXmlString());
                XmlHelper.SetAttribute(xmlPLL, StringTable.GetString(13061), (MDivider ?? 0).ToXmlString());
                result.AppendChild(xmlPLL);

                // Keep the new solution.
                xmlDestination.AppendChild(result);

            }

            return result;

        }

        /// <summary>
        /// Old Fvco and M are cleared first, so an early return or an exception leaves the PLL
        /// unsolved rather than stale.
        /// </summary>
        internal void Solve(ICollection<string> plMessages)
        {

            Logger.Debug(string.Format(StringTable.GetString(13066), Normalized_Identifier));

            // Clear any old solution.
            Fvco = null;
            MDivider = null;

            // Solve for the corresponding input-clock divider.
            if (Input != null)
            {
                // A phase detector frequency of 0 after this call means no usable P divider was
                // found.
                Input.SelectPDivider(plMessages);

                // If any input failed, stop planning.
                if (Input.PhaseDetectorFrequency == 0)
                    return;
            }

            // Sort the alternatives.
            Outputs.Sort((x, y) => x.Index - y.Index);

            // A PLL with no outputs keeps Fvco and M null.
            if (Outputs.Any())
            {

                // Null offers means only this PLL's own outputs are considered.
                Fvco = FindFvco(null, true);

                if (Fvco == null)
                    throw new FrequencyPlanUnrealizableException(StringTable.GetString(13103));

                // M is Fvco divided by the phase detector frequency, limited to a denominator
                // bound set by NM_BITS. For example, an Fvco of 800 MHz over 25 MHz gives M = 32.
                MDivider = RationalFraction.LimitDenominator(Fvco / Input.PhaseDetectorFrequency, new Integer(Si535xUtils.NM_BITS));

                // Re-plan the individual outputs.
                foreach (Si535xFreqPlanOutput output in Outputs)
                    output.SolveDividers(true, Fvco, plMessages);

            }

        }

        /// <summary>
        /// The first option becomes the input if none is set; a later option replaces it when its
        /// power-of-two-scaled frequency exceeds Fvco. Returns true whenever any option was
        /// offered.
        /// </summary>
        internal bool SelectInput(IEnumerable<Si535xFreqPlanInput> plInputOptions)
        {

            bool result = false;

            if (plInputOptions?.Any() == true)
                foreach (Si535xFreqPlanInput inFi in plInputOptions)
                {
                    Input = Input ?? inFi;

                    // Favor larger input-clock-divider input frequency, or smaller input-clock-divider quotient.
                    if (Si535xUtils.ScaleByPowerOfTwo(inFi.Frequency, inFi.Input_Clock_Type == InputClockType.CLKIN) > Fvco)
                        Input = inFi;

                    result = true;
                }

            return result;
        }

        /// <summary>
        /// Union joins this PLL's outputs with the offered ones without duplicates. The first
        /// candidate from Solutions that passes ValidateFraction and lets every output find
        /// dividers in trial mode (false) wins. Returns null if no candidate passes.
        /// </summary>
        internal RationalFraction FindFvco(IEnumerable<Si535xFreqPlanOutput> plOutputOffers, bool plCommonSolve)
        {

            RationalFraction result = null;

            // Reconstitute the decision node without actually creating more local output instances.
            IEnumerable<Si535xFreqPlanOutput> decisionNode = Outputs.Union(CollectionChecks.OrEmpty(plOutputOffers, false));

            // Select a set of candidate output frequencies that may all be solved for simultaneously.
            foreach (RationalFraction fraFvco in Solutions(decisionNode, plCommonSolve))
                if (Si535xUtils.ValidateFraction(fraFvco, null))
                    if (decisionNode.All(output => output.SolveDividers(false, fraFvco, null)))
                    {
                        result = fraFvco;
                        break;
                    }

            return result;
        }

        /// <summary>
        /// Hands this PLL's Outputs and the given collection to CollectionChecks.MoveAll and
        /// returns the count it reports.
        /// </summary>
        internal uint CountSolutions(ICollection<Si535xFreqPlanOutput> plAvailableOutputs)
        {
            return CollectionChecks.MoveAll(Outputs, plAvailableOutputs);
        }

        internal uint CountMatching(ICollection<Si535xFreqPlanOutput> plAvailableOutputs, Func<Si535xFreqPlanOutput, bool> isApproved)
        {
            // Same as CountSolutions, but only for outputs that isApproved accepts.
            return CollectionChecks.MoveWhere(Outputs, plAvailableOutputs, null, isApproved);
        }

        /// <summary>
        /// Returns 1 when the output was moved from the available collection into this PLL, else 0.
        /// An empty PLL accepts an output only when taken unconditionally.
        /// </summary>
        internal uint TransferOutput(ICollection<Si535xFreqPlanOutput> plAvailableOutputs, Si535xFreqPlanOutput plTake, bool pllTakeUnconditionally)
        {

            uint sum = 0;

            if (plAvailableOutputs != null)
                if (plTake != null)
                    if (pllTakeUnconditionally || Outputs.Any())
                    {
                        Outputs.Add(plTake);
                        plAvailableOutputs.Remove(plTake);
                        sum++;
                    }

            return sum;

        }

        /// <summary>
        /// Upper VCO bound: the lowest of the global maximum and each output's frequency ×
        /// Maximum_N_Divider × 128.
        /// </summary>
        static RationalFraction Most_Restrictive_Maximum_Fvco(IEnumerable<Si535xFreqPlanOutput> plOutputs)
        {

            // Start from the top of the VCO range and lower it for each output.
            RationalFraction result = Si535xGlobals.VcoMaxFrequency;

            foreach (Si535xFreqPlanOutput output in CollectionChecks.OrEmpty(plOutputs, false))
            {

                result = FractionHelper.Min(result, output.Frequency * output.Maximum_N_Divider * 128);

                // High-frequency outputs need an even integer divider of the VCO frequency.
                if (output.Frequency > Si535xGlobals.Frequency112Point5MHz)
                {

                    // Largest whole multiple of the output frequency under the VCO maximum,
                    // rounded down to even. For example, a quotient of 7 becomes 6, capping Fvco
                    // at 6 × frequency.
                    RationalFraction xtalClosureFactor = (Si535xGlobals.VcoMaxFrequency / output.Frequency).Floor();

                    if (0 != xtalClosureFactor % 2)
                        xtalClosureFactor--;

                    result = FractionHelper.Min(result, xtalClosureFactor * output.Frequency);

                }
            }

            return result;

        }

        /// <summary>
        /// Lower VCO bound: the highest of the global minimum and each output's frequency ×
        /// Minimum_N_Divider; null outputs leave the global minimum.
        /// </summary>
        static RationalFraction Most_Restrictive_Minimum_Fvco(IEnumerable<Si535xFreqPlanOutput> plOutputs)
        {

            // Start from the bottom of the VCO range and raise it for each output.
            RationalFraction result = Si535xGlobals.VcoMinFrequency;

            foreach (Si535xFreqPlanOutput output in CollectionChecks.OrEmpty(plOutputs, false))
                result = FractionHelper.Max(result, output.Frequency * output.Minimum_N_Divider);

            return result;

        }

    }
}
