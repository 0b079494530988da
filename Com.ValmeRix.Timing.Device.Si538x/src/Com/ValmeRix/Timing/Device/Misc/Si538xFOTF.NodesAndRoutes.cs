/*
 * Adds new output and DCO divider entries to a design's configuration and turns route plans into
 * report lines. FindOutput and FindDivider append a new entry to the end of the design's list and
 * return it. ListAltRoutes gets its lines from ToLines and writes each one with a "|  " prefix.
 */
using ReportWriter = global::A.MGL;
namespace Com.ValmeRix.Timing.Device.Misc
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security;

    using Com.ValmeRix.Timing.Device.Si538x.Data;

    public partial class Si538xFOTF
    {
        internal Si538xClockOutputConfig
            FindOutput(Si538xDesign design)
        {
            // The label is the output count minus Num_Outputs, e.g. 12 outputs on a 10-output part
            // gives "2".
            string index =
                "" + (design.Config.Outputs.Count - design.Part.Num_Outputs).ToString();

            var o =
                new Si538xClockOutputConfig(design,
                    design.Config.Outputs.Count, index);

            design.Config.Outputs.Add(o);
            return o;
        }

        internal Si538xDCOForDivider
            FindDivider(Si538xDesign design, int d)
        {
            Si538xDCOForDivider div = new Si538xDCOForDivider();

            // Enable and Range_Pct are copied from the divider at index d.
            Si538xDCOForDivider _div =
                design.Config.DCO.Dividers[d];
            div.Enable = _div.Enable;
            div.Range_Pct = _div.Range_Pct;
            // The count taken before Add is the new divider's list position.
            div.Index = design.Config.DCO.Dividers.Count;
            div.Design = design;

            design.Config.DCO.Dividers.Add(div);

            return div;
        }

        private void
            ListRoutes(ReportWriter ef, IEnumerable<string> lines)
        {
            foreach (var line in lines)
            {
                ef.WriteLine("|  " + line);
            }
        }

        private void
            ListAltRoutes(ReportWriter ef, IEnumerable<AltPlan> roots)
        {
            ListRoutes(ef, ToLines(roots));
        }

        private bool
            AnyAltRoutes(IEnumerable<AltPlan> roots)
        {
            // False for an empty sequence or when no plan has routes.
            return roots.Any(_ => _.Routes.Length > 0);
        }

        private
            IEnumerable<string> ToLines(IEnumerable<AltPlan> roots)
        {
            int i = 0;
            foreach (var r in roots)
            {
                // The first plan gets the primary heading and every later plan the alternate one.
                string ends = (i > 0) ? "Alternat" : "Primar";

                // Lines are produced lazily, a heading followed by that plan's routes.
                yield return "" + ends + "y Route";

                foreach (var route in r.Routes)
                {
                    yield return "" + route;
                }

                i++;
            }
        }
    }
}
