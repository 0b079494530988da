using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Editors;

namespace Com.ValmeRix.Timing.Device.WPF.Services.Common.Controls
{
    /// <summary>
    /// Manages parsing DataAnnotations on the referenced OPNUserEnteredInformation class
    /// and assigning them to text boxes, plus generates an event whenever validity changes.
    /// </summary>
    /// <remarks>
    /// This is an OTTO data controller in that it directly modifies TextBoxes.
    /// </remarks>
    public class ServiceRequestInfoController
    {
        /// <summary>
        /// Per-field record used both for the required marker and for validity checks.
        /// </summary>
        private class ControlInfo
        {
            public bool       Required;
            public string     Property_Name;
            public SiTextEdit Text_Edit;
        }

        private OPNUserEnteredInformation       _Data;
        private System.Action                   _Check_Is_Valid_Callback;
        private Dictionary<string, ControlInfo> _Controls = new Dictionary<string, ControlInfo>();

        /// <summary>
        /// Subscribes to the data object with no matching unsubscribe here, so the data object
        /// keeps this controller alive.
        /// </summary>
        public ServiceRequestInfoController( OPNUserEnteredInformation data, System.Action check_is_valid_callback )
        {
            _Data = data;

            data.PropertyChanged += _Data_PropertyChanged;

            _Check_Is_Valid_Callback = check_is_valid_callback;
        }

        /// <summary>
        /// Will return false if any of the text boxes have invalid data.
        /// </summary>
        public bool Is_Valid
        {
            // Fields that were never bound are not checked at all; with no bindings the result is
            // true.
            get
            {
                foreach ( var ci in _Controls.Values )
                {
                    if ( !_Is_Valid( ci ) )
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Binding the same property name again replaces its earlier entry, so only the last text
        /// edit is tracked for that property.
        /// </summary>
        public void Bind( SiTextEdit text_edit, string property_name, bool required )
        {
            text_edit.Bind( _Data, property_name );

            var ci = _Controls[ property_name ] = new ControlInfo
            {
                Text_Edit     = text_edit,
                Property_Name = property_name,
                Required      = required
            };

            _Update_UI( ci );

            // Two numeric fields get masks: quantity accepts any number of digits, the ramp year
            // field accepts a single digit. Null input is allowed so the field can stay empty.
            if ( property_name == $"Estimated_Quantity" || property_name == $"Production_Ramp_Year" )
            {
                text_edit.ValidateOnTextInput = false;
                text_edit.AllowNullInput      = true;
                text_edit.MaskType            = MaskType.RegEx;
                text_edit.Mask                = property_name == $"Estimated_Quantity"  ? @"\d*" : @"\d";
                text_edit.MaskUseAsDisplayFormat = true;
            }
        }

        /// <summary>
        /// Clears the model values affected by this controller wich will indirectly update the UI.
        /// </summary>
        public void Clear()
        {
            if ( null != _Data )
            {
                // Text fields are reset to "" and the numeric ones to null; each assignment may
                // raise PropertyChanged and run the validity callback again.
                _Data.Customer_Name = _Data.Customer_Title =
                _Data.Customer_Email =
                _Data.Customer_Company =
                _Data.Application      = "";

                _Data.Estimated_Quantity = _Data.Production_Ramp_Year = null;
            }
        }

        //*Private

        // The underlying objects data changed, so let our caller know and update the UI.
        private void _Data_PropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
        {
            // The callback runs before the markers are refreshed, so it sees the current data but
            // the old required-marker state.
            _Check_Is_Valid_Callback();

            _Update_UI();
        }

        // Update UI on all controls synchronously.
        private void _Update_UI()
        {
            foreach ( var ci in _Controls.Values )
            {
                ci.Text_Edit.Input_Needed = ci.Required && string.IsNullOrWhiteSpace( ci.Text_Edit.Text );
            }
        }

        // Update UI on a single control synchronously.
        private void _Update_UI( ControlInfo ci ) => ci.Text_Edit.Input_Needed = ci.Required && string.IsNullOrWhiteSpace( ci.Text_Edit.Text );

        /// <summary>
        /// A field is invalid when it is required but blank, or when the data reports a non-empty
        /// error for its property.
        /// </summary>
        private bool _Is_Valid( ControlInfo ci )
        {
            // ... if this is required but empty ...
            if ( ci.Required && string.IsNullOrWhiteSpace( ci.Text_Edit.Text ) )
            {
                // (invalid)
                return false;
            }

            // If the underlying data is invalid ...
            if ( !string.IsNullOrEmpty( _Data.Error( ci.Property_Name ) ) )
            {
                return false;
            }

            return true;
        }
    }
}
