/*
 * Drop-down for choosing a device revision from the wizard's filtered revision list. Bind stores
 * the wizard and fills the list. After that, each selection change writes the chosen revision
 * string back into the wizard and then raises SelectedRevisionChanged. Captions are read from the
 * wizard's label list, so Bind must run before any caption is needed.
 */
using System;
using Com.ValmeRix.Timing.Device.WPF.Services.Common.Controls;
using Com.ValmeRix.Timing.WPF.Controls;


namespace Com.ValmeRix.Timing.Device.WPF.OPN.Controls
{
    public class OPNDeviceRevisionComboEdit : ComboEditControl<string>
    {
        public class OPNRevisionsSummary
        {
        }


        public event EventHandler SelectedRevisionChanged;


        public OPNDeviceRevisionComboEdit()
        {
            // Subscribed in the constructor, but the handler uses m_wizard, so it depends on Bind
            // having run first.
            SelectedItemChanged += Si538xOPNDeviceRevisionComboEdit_SelectedItemChanged;
        }


        public void Bind(OPNWizardEngine wizard)
        {
            m_wizard = wizard;

            Init(wizard.Device_Revisions.Revisions_Filtered, false, false);
        }


        void Si538xOPNDeviceRevisionComboEdit_SelectedItemChanged(object sender, EventArgs e)
        {
            // A cleared selection is stored as an empty string, not null.
            m_wizard.Device_Revision = Selection.Item == null ? "" : Selection.Item.ToString();

            OnSelectedRevisionChanged();
        }


        protected virtual void OnSelectedRevisionChanged()
        {
            if (SelectedRevisionChanged != null)
            {
                SelectedRevisionChanged(this, new EventArgs());
            }
        }

    
        protected override string Caption_For_None(ComboEditCaptionMode mode)
        {
            return "(None)";
        }


        protected override string Caption_Fixed(ComboEditCaptionMode mode, string item)
        {
            // Labels are found by the item's position in Revisions_Filtered, so
            // Revisions_Filtered_Labels must stay index-aligned with that list.
            return m_wizard.Device_Revisions.Revisions_Filtered_Labels[m_wizard.Device_Revisions.Revisions_Filtered.IndexOf(item)];
        }


        /// <summary>
        /// Set only by Bind; both the selection handler and Caption_Fixed read it.
        /// </summary>
        OPNWizardEngine m_wizard;
    }
}
