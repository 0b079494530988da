/*
 * Hosts one design view, picked by part identifier and created on the first Bind_Design, then
 * reused for every later call. Bind_Design runs with dispatcher processing held off. On the first
 * call it builds an input-clocks view for Si5338D, Si5338F and Si5340, or a profile view carrying
 * First_Bind for Si5339B and Si5339C. It adds that view as a child and then forwards the design to
 * it. Part_ID is read only while no view exists, so a later design with another part goes to the
 * view already built.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using DevExpress.Xpf.Grid;
using Com.ValmeRix.Timing.Device.Si533x;
using System.Windows.Media.Effects;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.WPF.Common.CustomControl.Clock;
using Ookii.Dialogs.Wpf;
using Button = System.Windows.Controls.Button;


namespace A {
    public class InputClocksControl : Grid, ISi533xDesignControl {
        #region members

        /// <summary>
        /// Copied into the profile view only when that view is created, so setting it after the
        /// first Bind_Design does not reach the view.
        /// </summary>
        private bool firstBind;
        /// <summary>
        /// Null until the first supported Bind_Design; it is cast to UIElement when added, so any
        /// view type chosen below must be a UIElement or the cast throws.
        /// </summary>
        private ISi533xDesignControl profileView;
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


        #endregion

        #region Public Method
        /// <summary>
        /// Constructor
        /// </summary>
        public InputClocksControl() {

        }

        public void Bind_Design(Si533xDesign design) {
            // Dispatcher queue processing stays suspended until the using block disposes the
            // token, so creating, adding and binding the child happen without queued dispatcher
            // work running in between.
            using (DispatcherProcessingDisabled disabled = this.Dispatcher.DisableProcessing()) {
                if(this.profileView == null) {
                    switch(design.Part_ID) {
                        case PartID.Si5338D:
                        case PartID.Si5338F: {
                                this.profileView = new Si533xInputClocksView();
                                break;
                            }
                        case PartID.Si5339B:
                        case PartID.Si5339C: {
                                this.profileView = new Si533xProfileView() {
                                    First_Bind = First_Bind,
                                };
                                break;
                            }
                        case PartID.Si5340: {
                                this.profileView = new Si533xInputClocksView();
                                break;
                            }
                        // Throws before profileView is assigned, so the field stays null and the
                        // next call runs the switch again.
                        default:
                            throw new NotSupportedException();
                    }

                    this.Children.Add((UIElement)this.profileView);

                }

                // Runs on every call, including the first, after any new view is in place.
                this.profileView.Bind_Design(design);
            }
        }

        #endregion
    }
}
