/*
 * Feeds an AutoMemLeakChecker with delegate snapshots of objects reachable from overridable root
 * instances. It also opens a debug window that takes snapshots on demand. Each snapshot pairs the
 * string filter Include with the objects found by traversing those roots.
 */
namespace Com.ValmeRix.Timing.WPF.Misc
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Com.ValmeRix.Timing.Core;
    using Windows;
    using Com.ValmeRix.Timing.Misc;
    using WpfPageTransitions;

    public class MemoryLeakHelper : IAutoMemLeakHelper
    {
        private readonly AutoMemLeakChecker Checker;

        /// <summary>
        /// Matched in lowercase as substrings of the string that Include receives.
        /// </summary>
        private readonly string[] Unwanted_Delegate_Names = new string[]
        {
            "Control+PropertyHandler",
            "FrameworkElement+ActivityItem",
            "FrameworkElement+TreeOfReferencesItem",
            "ItemsControl+ItemItemPropertyChangedListener",
        };

        public MemoryLeakHelper()
        {
            // The checker is given this instance so it can call back into it.
            Checker = new AutoMemLeakChecker(this);
        }

        #region Client API

        public void Show_Window()
        {
            var win = new MemoryLeakDebugWindow(null, null, null)
            {
                Take_Snapshot_Callback = Take_Snapshot
            };
            win.Show();
        }

        public void Check()
        {
            Checker.Check();
        }

        #endregion

        #region Client Overridable

        public A.DelegateSnapshots.Snapshot Take_Snapshot()
        {
            // Built fresh on each call, so the root traversal runs again for every snapshot.
            return new A.DelegateSnapshots.Snapshot(s => Include(s), Get_Deep_Objects_To_Work_With());
        }

        public virtual bool Unwanted_Delegates_Filter(A.DelegateSnapshots.Delta delta)
        {
            return false;
        }

        #endregion

        #region Client Implement

        /// <summary>
        /// Empty by default, so a snapshot has nothing to traverse until a subclass returns roots.
        /// </summary>
        protected virtual IEnumerable<object> Get_Root_Instances()
        {
            return Enumerable.Empty<object>();
        }

        #endregion

        #region Implementation

        private IEnumerable<object> Get_Deep_Objects_To_Work_With(IEnumerable<object> partial_container_roots)
        {
            var traversal_result = Serialization.Traverse(
                partial_container_roots,
                null,
                o =>
                {
                    var t = o.GetType();
                    // True for primitives, for value types and for any type that is not nested
                    // inside another type.
                    return (t.IsPrimitive || !t.IsClass || t.DeclaringType == null) ? true : false;
                },
                t =>
                {
                    var members_to_descend_into = from m in t.Get_Serializable_Members()
                                                  select m;
                    // True for a type that has no serializable members.
                    return !members_to_descend_into.Any();
                });

            // ToList runs the traversal now, rather than when the snapshot enumerates the result.
            return traversal_result.ToList();
        }

        private bool Include(string s)
        {
            s = s.ToLower();

            // Strings naming these namespaces are excluded outright. Other strings are excluded
            // only when they contain an unwanted name. For example,
            // "System.Windows.Controls.Control+PropertyHandler" contains
            // "control+propertyhandler", so it is excluded.
            if (!s.Contains("com.valmerix") &&
                !s.Contains("com.lang")
                )
            {
                var match = Unwanted_Delegate_Names.Any(i => s.Contains(i.ToLower()));
                return !match;
            }
            else
            {
                return false;
            }
        }

        private IEnumerable<object> Get_Deep_Objects_To_Work_With()
        {
            return Get_Deep_Objects_To_Work_With(Get_Root_Instances());
        }

        #endregion
    }
}
