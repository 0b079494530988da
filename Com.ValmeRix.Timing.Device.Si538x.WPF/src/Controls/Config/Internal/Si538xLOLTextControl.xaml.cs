/*
 * Fills the placeholders in the explanatory text: Text1 gets a comma-separated list of the names
 * of PLLs that support LOL, and Text3 gets the caller's diagram location.
 */
using System.Linq;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    
    public partial class Si538xLOLTextControl
    {
        private readonly string m_text1;

        public Si538xLOLTextControl()
        {
            InitializeComponent();

            // Keeps the untouched template so each Configure call substitutes from it rather than
            // from earlier output; Text3 is substituted in place, so after one call its
            // placeholder is gone.
            m_text1 = Text1.Text;
        }

        public void Configure(Si538xDesign design, string phase_detector_diagram_loc_text)
        {
            var data = new PelsaRel<string>();
            foreach (Si538xPLLConfig pll in design.Config.PLLs.Where(p => p.Is_Feature_Available(Si538xPLLFeature.LOL)))
            {
                data.Add(pll.Name);
            }
            Text1.Text = m_text1.Replace("###Phase Detectors###", data.Concatenate(", ") );

            Text3.Text = Text3.Text.Replace("###Phase Detector Diagram Location###", phase_detector_diagram_loc_text);
        }
    }
}
