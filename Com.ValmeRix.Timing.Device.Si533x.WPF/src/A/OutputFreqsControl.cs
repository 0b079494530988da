/*
 * A grid that creates a part-specific output view on the first bind and forwards every bind to it.
 * The view type is fixed by the first design.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace A
{
    public class OutputFreqsControl : Grid, ISi533xDesignControl
    {
        public OutputFreqsControl()
        {

        }

        private ISi533xDesignControl control;

        /// <summary>
        /// The panel is chosen once from the first design's Part_ID. Si5340 shares the OutputFreqsView panel
        /// with Si5338 and Si5310 here.
        /// </summary>
        public void Bind_Design(Si533xDesign design)
        {
            // Dispatcher processing stays suspended until the using block ends, so creating and
            // binding finish before queued work runs.
            using (this.Dispatcher.DisableProcessing())
            {
                if (control == null)
                {
                    switch (design.Part_ID)
                    {
                        case PartID.Si5338:
                        case PartID.Si5310:
                        case PartID.Si5340:
                            control = new OutputFreqsView();
                            break;
                        case PartID.Si5339:
                        case PartID.Si5311:
                            control = new Si533xOutputClocksView();
                            break;
                        default:
                            // An unsupported part leaves control null, so the next call tries
                            // again.
                            throw new NotSupportedException();
                    }

                    // Both view types must derive from Control for this cast to succeed.
                    Children.Add((Control)control);
                }

                // A later design of another part is still bound to the first view created.
                control.Bind_Design(design);
            }
        }
    }
}
