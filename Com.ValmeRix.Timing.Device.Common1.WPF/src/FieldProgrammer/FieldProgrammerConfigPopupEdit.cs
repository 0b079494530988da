/*
 * A popup editor whose caption summarises field programmer interface prefs and whose popup body is
 * a FieldProgrammerConfigControl. Bind replaces the options and applies any forced family. When a
 * programmer is given, Bind also picks the family from its socket, adjusts the prefs for the use
 * and subscribes to socket changes. It then creates a fresh inner control and binds it with
 * options derived from its own. The caption is rebuilt on prefs changes, on popup close and on
 * visibility property changes. A socket change hides the popup, reselects the family and
 * re-adjusts the prefs.
 */
using System;
using System.Windows;


using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer
{
    public class FieldProgrammerConfigPopupEdit : PopupEditControlWithManager<FieldProgrammerConfigControl>
    {
        #region Public Types
        /// <summary>
        /// HideAways leaves the family out of the caption. ShowInCaptionButNotEditor puts it in the
        /// caption but gives the inner control Show_Family false. ShowAlways does both.
        /// </summary>
        public enum FamilyVisibility { ShowInCaptionButNotEditor, HideAways, ShowAlways }

        public class Options
        {
            /// <summary>
            /// Device target the settings belong to.
            /// Used primarily to specify which class of interface properties to show
            /// with the various device families.
            /// </summary>
            public FieldProgrammerUse Use;
            public bool Show_Socket_Wire_Mode;
            public FamilyVisibility Family_Visibility;
            public FieldProgrammerInterfacePrefs Prefs;
            public FieldProgrammerDeviceFamilyID Forced_Family;
            public IFieldProgrammer FP;
        }
        #endregion

        #region Public Constructors
        public FieldProgrammerConfigPopupEdit()
        {
            // Default options with an empty Prefs let Update_Caption run before any Bind.
            // Family_Visibility defaults to ShowInCaptionButNotEditor.
            options = new Options() { Prefs = new FieldProgrammerInterfacePrefs() };
            Update_Caption();
        }
        #endregion

        #region Public Methods
        public void Bind(Options opts)
        {
            Unbind();
            options = opts;
            // The forced family is written into the prefs before the programmer's socket is
            // consulted.
            if (options.Forced_Family != FieldProgrammerDeviceFamilyID.None)
                options.Prefs.Family_ID = options.Forced_Family;

            // A new inner control is created on every Bind; the preceding Unbind has already
            // unbound the old one.
            Manager.Control = new FieldProgrammerConfigControl();

            if (options.FP != null)
            {
                // Socket change detection is switched on before the family is taken from the
                // socket and the prefs are adjusted, so the control sees the adjusted values when
                // it binds.
                options.FP.Auto_Detect_Socket_Change = true;

                options.Prefs.Set_Family_If_Socketed(options.FP);
                options.Prefs.Family?.Fix_Prefs(options.Use, options.Prefs);

                options.FP.SocketChanged += FP_SocketChanged;
            }
            options.Prefs.PropertyChanged += Prefs_PropertyChanged;
            Manager.PopupClosed += Manager_PopupClosed;
            Manager.BeforePopup += Manager_BeforePopup;

            // Show_Family is true only for ShowAlways.
            Manager.Control.Bind(new FieldProgrammerConfigControl.Options()
            {
                FP = options.FP,
                Show_Family = options.Family_Visibility == FamilyVisibility.ShowAlways,
                Prefs = options.Prefs,
                Use = options.Use
            });

            Update_Caption();
        }

        public void Unbind()
        {
            // Each detach is null-guarded, so a missing Manager, control, Prefs or programmer is
            // simply skipped.
            if (Manager?.Control != null)
            {
                Manager.Control.Unbind();
            }
            if (options?.Prefs != null)
            {
                options.Prefs.PropertyChanged -= Prefs_PropertyChanged;
            }
            if(Manager != null)
            {
                Manager.PopupClosed -= Manager_PopupClosed;
                Manager.BeforePopup -= Manager_BeforePopup;
            }
            if(options?.FP != null)
            {
                options.FP.SocketChanged -= FP_SocketChanged;
            }
        }

        void Prefs_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UIUtils.Run_On_UI_Thread_Sync(Run_Update_Caption);
        }

        void FP_SocketChanged(object sender, global::Com.ValmeRix.Timing.Device.IO.FieldProgrammer.SocketChangedEventArgs e)
        {
            // Socket events are marshalled to the UI thread because the handler hides the popup
            // and changes the caption.
            UIUtils.Run_On_UI_Thread_Sync(Run_Pick_Family_If_Socketed);
        }

        void Manager_BeforePopup(object sender, EventArgs e)
        { }

        void Manager_PopupClosed(object sender, EventArgs e)
        {
            Update_Caption();
        }

        protected void On_Target_Visibility_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Caption();
        }

        protected void On_Family_Visibility_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Caption();
        }
        #endregion

        #region Private Methods
        void Update_Caption()
        {
            FieldProgrammerInterfacePrefs.ToStringExtra extra = FieldProgrammerInterfacePrefs.ToStringExtra.None;
            // Example: with HideAways, extra stays None and the caption omits the family. Any
            // other setting adds the Family flag, with ": " as the separator.
            if (options.Family_Visibility != FamilyVisibility.HideAways)
                extra |= FieldProgrammerInterfacePrefs.ToStringExtra.Family;

            Caption = options.Prefs.ToString(extra, ": ");

            if (options.Show_Socket_Wire_Mode)
            {
                // Example: with Show_Socket_Wire_Mode set and a wired programmer, the caption
                // becomes "Wired Target: " followed by the prefs text. A socketed programmer
                // prefixes its socket label instead.
                string prefix = (options.FP == null)
                    ? "Not a Keil"
                    : (options.FP.Is_Wired ? "Wired Target" : "Socketed " + options.FP.Socket.Label);
                Caption = prefix + ": " + Caption;
            }
        }

        void Run_Update_Caption()
        {
            Update_Caption();
        }

        void Run_Pick_Family_If_Socketed()
        {
            // The popup is closed first, so the editor is not left open while the prefs change
            // underneath it.
            Manager?.Hide();
            options.Prefs.Set_Family_If_Socketed(options.FP);
            options.Prefs.Family?.Fix_Prefs(options.Use, options.Prefs);
            Update_Caption();
        }
        #endregion

        #region Private Fields
        Options options;
        #endregion
    }
}
