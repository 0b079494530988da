using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

using Com.ValmeRix.Timing.Core.FrequencyPlan.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan;
using NativeInterop;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
    /// <summary>
    /// Singleton class providing frequency plan xslt support functionality not provided by a more
    /// generic XSLT_Proc.XSLT_Utils instance.
    /// </summary>
    public class Si535xXsltDeviceLogic
    {
        // Provide mechanism whereby object instantiation requested from external XSLT can be routed
        // to a singleton instance of this class without the multithreaded issues that could
        // otherwise arise from using a static member variable of this class.
        static readonly Lazy<Si535xXsltDeviceLogic> mysingleton = new Lazy<Si535xXsltDeviceLogic>( () => { return new Si535xXsltDeviceLogic(); } );

        /// <summary>
        /// Class instance construction prohibited.  Only available instance is the one accessible via
        /// Singleton property.
        /// </summary>
        private Si535xXsltDeviceLogic()
        {
        }

        /// <summary>
        /// This singleton object supporting conversion of string to Fractional Divider for purposes of
        /// loading frequency plan xml directly into device.  Note that I considered supporting this
        /// as a static member variable within this class.  But that would have required the XSLT interface
        /// to provide the following cumbersome object instantiation e.g. FPC:xml-api="new XSLT_Proc.XSLT_FP_Coder()" and
        /// such scenario runs the risk of a different class instance for each separate call.
        /// ANSWER: Provide mechanism whereby the creation of the required class instance via new
        /// gets routed to a singleton instance of this class instead.  This also is potentially more
        /// multithreading safe than using a static member variable that results in a less-granular mutex.
        /// </summary>
        public static Si535xXsltDeviceLogic Singleton { get { return mysingleton.Value; } }

        /// <summary>
        /// External XSLT api for computing the N_NUM, N_DEN, and P_One divider coefficients expected
        /// in the following fields. 
        /// PREFIX_N_NUM
        /// PREFIX_N_DEN
        /// PREFIX_P_ONE
        /// </summary>
        /// <param name="field_name_prefix">PREFIX</param>
        /// <param name="divider_value">divider value as ratio of two integers separated by /</param>
        /// <returns>XML document node expected by MultiProg:&lt;frequency_plan_updates&gt;</returns>
        public XPathNavigator ComputeDividerCoefficient(string field_name_prefix, string divider_value)
        {
            // All three coefficients start at zero so that an empty divider string still yields a
            // complete set of three fields, each written as "0".
            ulong n_num = 0;
            ulong n_den = 0;
            ulong p_one = 0;

            // A null or empty divider skips the computation entirely, because the RationalFraction
            // string constructor is never given empty input.
            if (!string.IsNullOrEmpty(divider_value))
            {
                // A false result from TryComputeSpreadParams means the divider cannot be encoded,
                // so it is refused rather than written as zero coefficients.
                if (!Si535xUtils.TryComputeSpreadParams(new RationalFraction(divider_value), out n_num, out n_den, out p_one))
                {
                    throw new ArgumentException($"Divider value '{divider_value}' cannot be encoded.", nameof(divider_value));
                }
            }

            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("frequency_plan_updates");
            // The prefix is used verbatim, so a prefix of "MSNA" produces the fields MSNA_N_NUM,
            // MSNA_N_DEN and MSNA_P_ONE.
            XmlHelper.CreateXmlElementIfNonEmptyString(root, $"{field_name_prefix}_N_NUM", n_num.ToString());
            XmlHelper.CreateXmlElementIfNonEmptyString(root, $"{field_name_prefix}_N_DEN", n_den.ToString());
            XmlHelper.CreateXmlElementIfNonEmptyString(root, $"{field_name_prefix}_P_ONE", p_one.ToString());
            // The root is attached to the document only after it has been filled, so the returned
            // navigator sees one complete frequency_plan_updates element.
            doc.AppendChild(root);
            return doc.CreateNavigator();
        }

        /// <summary>
        /// External XSLT api for computing the Spread Spectrum Coefficient for purposes of loading frequency plan xml directly into device.
        /// </summary>
        /// <param name="spread_spectrum_mode">input string must correspond to a valid SpreadSpectrumMode enum value</param>
        /// <param name="Fpfd">PLL feedback frequency</param>
        /// <param name="m"> multisynth output frequency</param>
        /// <param name="spread_spectrum_amplitude">spread spectrum modulation</param>
        /// <param name="pin_controlled">set to true to disable PLL output frequency modulation ramping and enable
        /// MS output frequency modulation pin modulation control.</param>
        /// <returns>XML document meeting the requirements of MultiProg:&lt;frequency_plan_updates&gt;</returns>
        public XPathNavigator ComputeSpreadSpectrumCoefficients(string spread_spectrum_mode, string Fpfd, string m, double spread_spectrum_amplitude, bool pin_controlled)
        {
            // Convert the Si535x-specific input parameter values produced by this stylesheet's caller
            // to the strongly typed values expected by CreateSpreadSpectrumFields
            _ = Enum.TryParse(spread_spectrum_mode, /*ignoreCase*/ true, out SpreadSpectrumMode ss_mode);
            // The frequency strings are parsed as exact ratios rather than doubles, so divider
            // maths downstream keeps integer precision.
            RationalFraction fpfd = new RationalFraction(Fpfd);
            RationalFraction m_freq = new RationalFraction(m);
            IEnumerable<Tuple<Si535xField, ulong>> spread_spectrum_registers;
            // A mode string that fails to parse leaves ss_mode at the enum's default value, and
            // that default is what gets passed on here.
            spread_spectrum_registers = Si535xUtils.CreateSpreadSpectrumFields(
                ss_mode,
                fpfd,
                m_freq,
                spread_spectrum_amplitude,
                pin_controlled);

            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("frequency_plan_updates");
            // Each element is named after the Si535xField enum member and holds the unsigned
            // register value, in the order the helper returns them.
            foreach (var field in spread_spectrum_registers)
            {
                XmlHelper.CreateXmlElementIfNonEmptyString(root, field.Item1.ToString(), field.Item2.ToString());
            }
            doc.AppendChild(root);
            return doc.CreateNavigator();
        }
    }
}
