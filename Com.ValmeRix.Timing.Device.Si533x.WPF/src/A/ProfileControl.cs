/*
 * Wraps a single profile view that is created on the first Bind_Design from the current First_Bind
 * and the profile argument, then added as a child. Each call, including the first, forwards the
 * design to that view while dispatcher processing is suspended.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Data;
using DevExpress.Xpf.Grid;
using Com.ValmeRix.Timing.Device.Si533x;
using System.Windows.Media.Effects;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.WPF.Common.CustomControl.Clock;
using Ookii.Dialogs.Wpf;
using Button = System.Windows.Controls.Button;


namespace A {
    internal class ProfileControl : Grid {
        #region Members
        /// <summary>
        /// Read only when the view is created, so later changes do not reach the existing view.
        /// </summary>
        private bool firstBind;
        private ISi533xDesignControl profileView;
        private int profileIndex;
        #endregion
        #region Properties
        /// <summary>
        /// Property of First_Bind
        /// </summary>
        public bool First_Bind {
            get {
                return this.firstBind;
            }
            set {
                this.firstBind = value;
            }
        }
        public int Profile_Index {
            get {
                return this.profileIndex;
            }
            set {
                this.profileIndex = value;
            }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Constructor
        /// </summary>
        public ProfileControl() {

        }

        /// <summary>
        /// The profile argument is used only when no view exists yet; later calls with a different
        /// profile still bind the view built for the first one.
        /// </summary>
        public void Bind_Design(Si533xDesign design, int profile) {
            // Suspends dispatcher queue processing until the block ends, so the child is added and
            // bound without queued work running in between.
            using (DispatcherProcessingDisabled disabled = this.Dispatcher.DisableProcessing()) {
                if (this.profileView == null) {
                    Si533xProfileView view = new Si533xProfileView() {
                        First_Bind = First_Bind,
                        Profile = profile
                    };

                    this.profileView = view;
                    this.Children.Add(view);
                }

                // Goes through the interface field, so the same call binds the view whether it was
                // just created or built earlier.
                this.profileView.Bind_Design(design);
            }
        }
        #endregion
    }
}
