/*
 * Runs DesignCheck over a list of bundled sample projects and renders the outcome as HTML table
 * rows grouped by part family. Every constructor except the one taking projects directly first
 * filters and orders its source through Filter_Projects. Check must run before HTML_Report: Check
 * fills Results with each project's design and sorted saved issues, and HTML_Report reads only
 * Results.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Misc {
    public class EmbeddedProjectReview {
        /// <summary>
        /// Copied into a list once in the constructor, so later changes to the source sequence are
        /// not seen by Check.
        /// </summary>
        private List<BundledProject> _Projects;

        public EmbeddedProjectReview()
            : this(Filter_Projects(PartFamilyServices.Bundled_Projects)) { }
        public EmbeddedProjectReview(PartFamilyID part_family_id)
            : this(Filter_Projects(PartFamilyServices.Service(part_family_id).Bundled_Projects)) { }
        /// <summary>The projects of the families given, filtered as for one family.</summary>
        public EmbeddedProjectReview(IEnumerable<PartFamily> families)
            : this(Filter_Projects(families.SelectMany(f => PartFamilyServices.Service(f.ID).Bundled_Projects))) { }
        /// <summary>
        /// Takes the projects as given, with no filtering or ordering; the other constructors pass
        /// filtered sequences here.
        /// </summary>
        public EmbeddedProjectReview(IEnumerable<BundledProject> bundled_projects) {
            this._Projects = bundled_projects.ToList();
        }

        /// <summary>
        /// Null until Check runs; each call to Check replaces it with a new list.
        /// </summary>
        public List<ProjectResult> Results { get; private set; }

        public class ProjectResult {
            public BundledProject Project;
            public Data.ISingleDeviceDesignWithPlan Design;
            public IEnumerable<Data.DesignCheckSavedIssue> Issues;
        }

        /// <summary>
        /// Keeps projects marked Show_In_Samples whose part has Show_In_Wizard set, and sorts them
        /// by Short_Descr. That sort sets the row order within each family in the report.
        /// </summary>
        private static IEnumerable<BundledProject> Filter_Projects(IEnumerable<BundledProject> BPs)
                => BPs.Where(bp => bp.Show_In_Samples && bp.Part.Show_In_Wizard).OrderBy(bp => bp.Short_Descr);

        /// <summary>
        /// For each project, builds its design and computes the frequency plan before running the
        /// check. Issues come from the design's Check_Result afterwards, not from the value Check
        /// returns. If any step throws, the exception leaves the loop, and Results keeps only the
        /// projects finished so far.
        /// </summary>
        public void Check() {
            this.Results = new List<ProjectResult>();
            foreach (var bp in this._Projects) {
                var result = new ProjectResult { Project = bp };
                result.Design = bp.Design();
                result.Design.Compute_Freq_Plan();
                var dcr = ((Data.ISingleDeviceDesign)result.Design).Check(Com.ValmeRix.Timing.Device.IO.DeviceTarget.CustomerVolatile, false, false, true);
                result.Issues = ((Data.ISingleDeviceDesign)result.Design).Check_Result.Saved_Issues_Sorted();
                this.Results.Add(result);
            }
        }

        public string HTML_Report() {
            // Results is null only when Check has never run, so this guards the required call
            // order.
            if (this.Results == null) throw new Exception("Call Check() before HTML_Report");
            LineBuilder mgl = new LineBuilder();
            var mgl_format = "<td rowspan=\"{0}\">{1}</td>";
            mgl.GrowLive("<tr><th>Project</th><th>State</th><th>Issue</th></tr>", mgl_format);
            // Each family appears once, ordered by ID. Its projects follow in Results order.
            foreach (var part_family in this.Results.Select(r => r.Project.Part.Family).Distinct().OrderBy(pfam => pfam.ID)) {
                mgl.GrowLive("<tr><th colspan=3>{0}</th></tr>", part_family.Label);
                mgl.GrowLive("<tr>");
                foreach (var presult in this.Results.Where(r => r.Project.Part.Family == part_family)) {
                    int numIssues = 0;
                    // Shared leading cells for the project: its short description, then the part
                    // name and device revision from its design.
                    string pbundle = "<td>" + presult.Project.Short_Descr + "</td><td>" + ((Data.ISingleDeviceDesign)presult.Design).Part_Name + " Rev " + ((Data.ISingleDeviceDesign)presult.Design).Device_Revision + "</td>";
                    if (!presult.Issues.Any()) {
                        mgl.GrowLive("<tr>{0}<td rowspan=\"1\">No DesignCheck issues</td></tr>", pbundle);
                    }
                    else {
                        foreach (var issue in presult.Issues) {
                            var state = issue.Ignore ? "Saved Suppression" : "Fix Issue";
                            var duration = issue.Category.ToString();
                            var message = issue.Message;
                            if (issue.Ignore) {
                                duration = "<i>" + duration + "</i>";
                                message = "<i>" + message + "</i>";
                            }
                            else {
                                duration = "<b>" + duration + "</b>";
                                message = "<b>" + message + "</b>";
                            }
                            // Only the first issue writes the project cells and a state cell
                            // spanning Issues.Count() rows, so the state text comes from the first
                            // issue. Later issues add only their category and message cells.
                            if (++numIssues == 1) {
                                mgl.GrowLive("<tr>{1}<td rowspan=\"{0}\" class=\"state\">{2}</td><td>{3}</td><td>{4}</td></tr>", presult.Issues.Count(), pbundle, state, duration, message);
                            }
                            else {
                                mgl.GrowLive("<tr><td>{0}</td><td>{1}</td></tr>", duration, message);
                            }
                        }
                    }
                }
                mgl.GrowLive("");
            }
            return mgl.ToString();
        }

    }  // End class EmbeddedProjectReview

} // End namespace Com.ValmeRix.Timing.Device.Misc
