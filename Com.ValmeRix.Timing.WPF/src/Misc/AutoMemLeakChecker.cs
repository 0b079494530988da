/*
 * Detects delegate leaks between successive calls to Check. Each call takes a snapshot through the
 * helper and compares it with the snapshot kept from the previous call. The first call only stores
 * a baseline. Later calls keep the deltas that the helper's filter does not reject, and they open
 * a MemoryLeakDebugWindow when any deltas remain.
 */
using System;
using System.Linq;
using System.Windows;
using Com.ValmeRix.Timing.WPF.Windows;
using A;



namespace Com.ValmeRix.Timing.WPF.Misc
{
    public sealed class AutoMemLeakChecker
    {
        private readonly IAutoMemLeakHelper Helper;
        private bool force_gc = true;
        private DelegateSnapshots.Snapshot last_snapshot;

        public AutoMemLeakChecker(IAutoMemLeakHelper helper)
        {
            Helper = helper;
        }

        public bool Force_GC { get { return force_gc; } set { force_gc = value; } }

        public void Check()
        {
            if (Force_GC) GC.Collect(GC.MaxGeneration);
            var new_snap = Helper.Take_Snapshot();
            if (last_snapshot == null)
            {
                last_snapshot = new_snap;          // create new snap =========================================
                return;
            }

            var old_snap = last_snapshot;
            var snap_diff = DelegateSnapshots.Compare(old_snap, new_snap);
            var delegates_with_bad_function_refs = snap_diff.Deltas().Where(Is_Wanted_Delegate).ToList();

            if (delegates_with_bad_function_refs.Count > 0)
            {
                var win = new MemoryLeakDebugWindow(old_snap, new_snap, delegates_with_bad_function_refs);
                win.Take_Snapshot_Callback = Helper.Take_Snapshot;
                win.Show();
                win.Activate();
            }
            // The newest snapshot always becomes the next baseline, so each check reports only
            // what changed since the previous one.
            last_snapshot = new_snap;
        }

        private bool Is_Wanted_Delegate(DelegateSnapshots.Delta delegate_span)
        {
            // A delta is kept only when the helper's filter returns false for it.
            return Helper.Unwanted_Delegates_Filter(delegate_span) == false;
        }
    }
}
