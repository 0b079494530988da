using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data
{
    /// <summary>
    /// Encapsulates a Design Check Result
    /// </summary>
    [Serializable]
    public class DesignCheckResult
    {
        #region Properties

        /// <summary>
        /// The list passed to the constructor is kept, not copied, so later Add calls change the
        /// caller's list too.
        /// </summary>
        public List<DesignCheckIssue> Issues { get; private set; }

        /// <summary>
        /// Each count rescans Issues, so reading Has_Error twice scans the list twice.
        /// </summary>
        public int    Num_Errors        { get { return Issues.Count(entry => entry.Category == DesignCheckCategory.Error); } }
        public bool   Has_Error         { get { return Num_Errors > 0; } }
        public int    Num_Warnings      { get { return Issues.Count(entry => entry.Category == DesignCheckCategory.Warning); } }
        public bool   Has_Warning       { get { return Num_Warnings > 0; } }
        public int    Num_Notes         { get { return Issues.Count(entry => entry.Category == DesignCheckCategory.Note); } }
        public bool   Has_Note          { get { return Num_Notes > 0; } }
        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public DesignCheckResult()
        {
            Issues = new List<DesignCheckIssue>();
        }

        /// <summary>
        /// Constructor which initializes this object with Design_Check_Issues
        /// </summary>
        /// <param name="issues">A list of Design_Check_Issues identified for a design</param>
        public DesignCheckResult(List<DesignCheckIssue> issues)
        {
            Issues = issues;
        }

        #endregion

        #region Errors, Infos, Warnings methods

        /// <summary>
        /// Retrieves a list of the messages associated with the specified category
        /// </summary>
        /// <param name="category">the Design_Check_Category to evaluate design issues against, i.e. filter</param>
        /// <returns>list of strings designating the messages associated with the specified category</returns>
        public IEnumerable<string> Messages(DesignCheckCategory category)
        {
            return Issues.Where(entry => entry.Category == category).Select(iss => iss.Message);
        }

        /// <summary>
        /// Retrieves the list of design issues that indicate an Error category
        /// </summary>
        /// <returns>a list of messages associated with the design errors</returns>
        public IEnumerable<string> Errors()
        {
            return Messages(DesignCheckCategory.Error);
        }

        /// <summary>
        /// Retrieves the list of design issues that indicate a Warning category
        /// </summary>
        /// <returns>a list of messages associated with the design warnings</returns>
        public IEnumerable<string> Warnings()
        {
            return Messages(DesignCheckCategory.Warning);
        }

        /// <summary>
        /// Retrieves the list of design issues that indicate a Note category
        /// </summary>
        /// <returns>a list of messages associated with the design notes</returns>
        public IEnumerable<string> Infos()
        {
            return Messages(DesignCheckCategory.Note);
        }

        #endregion

        #region query methods
        // The form some callers use, with a type argument that plays no part.
        public DesignCheckIssue Add_Error<T>(PlanCalc plan_calc, string fmt, params object[] args) { return Add_Error(plan_calc, fmt, args); }

        public DesignCheckIssue Add_Error(PlanCalc plan_calc, string fmt, params object[] args)
        {
            return Add(DesignCheckCategory.Error, plan_calc, fmt, args);
        }

        public DesignCheckIssue Add_Warning(PlanCalc plan_calc, string fmt, params object[] args)
        {
            return Add(DesignCheckCategory.Warning, plan_calc, fmt, args);
        }

        public void Add_Warnings(PlanCalc plan_calc, IEnumerable<string> warnings)
        {
            Add_Range(DesignCheckCategory.Warning, plan_calc, warnings);
        }

        public void Add_Errors(PlanCalc plan_calc, IEnumerable<string> errors)
        {
            Add_Range(DesignCheckCategory.Error, plan_calc, errors);
        }

        public void Add_Range(DesignCheckCategory category, PlanCalc plan_calc, IEnumerable<string> issues)
        {
            foreach (var issue in issues)
                Add(category, plan_calc, "{0}", issue);
        }

        public DesignCheckIssue Add_Note(string fmt, params object[] args)
        {
            // Notes always take PlanCalc.Allow; callers cannot choose another value.
            return Add(DesignCheckCategory.Note, PlanCalc.Allow, fmt, args);
        }

        public DesignCheckIssue Add(DesignCheckCategory category, PlanCalc plan_calc, string fmt, params object[] args)
        {
            var issue       = new DesignCheckIssue();
            issue.Category  = category;
            issue.Plan_Calc = plan_calc;
            // Every message is passed through string.Format, so ready-made text, as in Add_Range
            // or a prefixed message, is passed as the argument of "{0}".
            issue.Message   = string.Format(fmt, args);
            Issues.Add(issue);
            return issue;
        }

        /// <summary>
        /// Adds a range of checkable items and adds their check results to this result set
        /// </summary>
        /// <param name="items">checkable items to add to this check results</param>
        public void Add(bool ignore_incomplete_data_entry, params IDesignCheck[] items)
        {
            Add_Range(ignore_incomplete_data_entry, items);
        }

        /// <summary>
        /// Adds a range of checkable items and adds their check results to this result set
        /// </summary>
        /// <param name="items">checkable items to add to this check results</param>
        public void Add_Range(bool ignore_incomplete_data_entry, IEnumerable<IDesignCheck> items)
        {
            Add_Range(ignore_incomplete_data_entry, "", items);
        }

        public void Add(bool ignore_incomplete_data_entry, string prefix, params IDesignCheck[] items)
        {
            Add_Range(ignore_incomplete_data_entry, prefix, items);
        }

        public void Add(string prefix, params DesignCheckResult[] results)
        {
            foreach (var result in results)
                foreach (var issue in result.Issues)
                    Add(issue.Category, issue.Plan_Calc, "{0}", prefix + issue.Message).Footnote = issue.Footnote;
        }

        public void Add(params DesignCheckResult[] results)
        {
            Add("", results);
        }

        public void Add_Range(bool ignore_incomplete_data_entry, string prefix, IEnumerable<IDesignCheck> items)
        {
            foreach (var item in items)
            {
                // Null items are skipped so callers can pass optional checks without filtering
                // them first.
                if (item == null)
                    continue;

                // Each item's own result is copied, not kept, so later changes to it do not reach
                // this result.
                var result = item.Check(ignore_incomplete_data_entry);

                foreach (var issue in result.Issues)
                    Add(issue.Category, issue.Plan_Calc, "{0}", prefix + issue.Message).Footnote = issue.Footnote;
            }
        }

        public bool Add_Error(PlanCalc plan_calc, IDataErrorInfo item, string prop_name, string prefix = "")
        {
            // An empty or null error string from IDataErrorInfo means the property is valid and
            // adds nothing.
            var err = item[prop_name];
            if (!string.IsNullOrEmpty(err))
            {
                var issue = Add_Error(plan_calc, "{0}", prefix + err);
                return true;
            }
            return false;
        }

        #endregion

        #region Helpers

        public static DesignCheckResult From_Range(bool ignore_incomplete_data_entry, IEnumerable<IDesignCheck> items)
        {
            var result = new DesignCheckResult();
            result.Add_Range(ignore_incomplete_data_entry, items);
            return result;
        }

        public override string ToString()
        {
            var sb = new MyStringBuilder();
            if (Num_Errors > 0)
            {
                sb.AppendLine("There are errors:");
                // Errors and warnings always print a line, even when there are none, but notes
                // print nothing when there are none.
                Errors().Do(p => sb.AppendLine("  {0}", p));
            }
            else
            {
                sb.AppendLine("There are no errors");
            }
            sb.AppendLine();

            if (Num_Warnings > 0)
            {
                sb.AppendLine("There are warnings:");
                Warnings().Do(p => sb.AppendLine("  {0}", p));
            }
            else
            {
                sb.AppendLine("There are no warnings");
            }

            if (Num_Notes > 0)
            {
                sb.AppendLine("Other Notes:");
                Infos().Do(p => sb.AppendLine("  {0}", p));
            }

            return sb.ToString();
        }

        public string To_Errors_Only_Bullet_String()
        {
            var list = new PelsaRel<string>();
            // Returns a single line when there are no errors; otherwise it gives one indented
            // bullet per error, joined by newlines.
            if (Num_Errors == 0)
            {
                list.Add("There are no errors");
            }
            else
            {
                Errors().Do(p => list.Add(string.Format("  - {0}", p)));
            }

            return list.Join(Environment.NewLine);
        }

        #endregion

        public void Check_In_Range(PlanCalc plan_calc, string what, double value, RangeDouble range, string footnote, Func<double, string> format_value = null)
        {
            if (!range.In_Range(value))
            {
                if (format_value == null)
                    format_value = v => v.ToString();

                // A NaN value is taken as an empty input and reported that way, not as out of
                // range.
                var message =  double.IsNaN(value)
                    ? what + " input is empty"
                    : what + " too small/large: " + format_value(value) + " limits are [" + format_value(range.Min) + " to " + format_value(range.Max);
               
                var issue = Add_Error(plan_calc, message);
                issue.Footnote = footnote;
            }
        }
    }
}
