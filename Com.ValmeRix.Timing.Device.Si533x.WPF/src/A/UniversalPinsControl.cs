/*
 * A grid that creates a part-specific universal pins view on the first bind and forwards every
 * bind to it. Unlike the output view host, it has no case for Si5340, so that part throws.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace A
{
    internal class UniversalPinsControl : Grid, ISi533xDesignControl
    {
        public UniversalPinsControl()
        {

        }

        /// <summary>
        /// The flag is read only when the Si5339 view is created, so setting it afterwards has no
        /// effect on that view.
        /// </summary>
        private bool first_Bind;
        public bool First_Bind
        {
            get { return first_Bind; }
            set { first_Bind = value; }
        }

        private ISi533xDesignControl control;

        public void Bind_Design(Si533xDesign design)
        {
            // Queued dispatcher work waits until the view is created and bound.
            using (this.Dispatcher.DisableProcessing())
            {
                if (control == null)
                {
                    switch (design.Part_ID)
                    {
                        case PartID.Si5338:
                        case PartID.Si5310:
                            control = new Si533xUniversalPinsView();
                            break;
                        case PartID.Si5339:
                        case PartID.Si5311:
                            // The flag is copied into the Si5339 view only; the Si5338 view does
                            // not receive it.
                            control = new Si5339UniversalPinsView()
                            {
                                First_Bind = First_Bind
                            };
                            break;
                        default:
                            // The exception leaves control null, so a later bind can try again.
                            throw new NotSupportedException();
                    }

                    Children.Add((Control)control);
                }

                // Later designs are bound to the view picked for the first part.
                control.Bind_Design(design);
            }
        }
    }
}
