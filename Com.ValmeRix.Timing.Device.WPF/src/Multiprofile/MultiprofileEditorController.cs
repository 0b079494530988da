/*
 * Keeps a stack panel of per-profile row controls in step with the design's profile count. The
 * constructor subscribes to the profile collection: a change to Num_Profiles re-syncs the rows,
 * and an overwritten profile refreshes the NVM usage display, which is an empty hook here for
 * subclasses to override. _Update_Rows only appends rows and never removes them, so when the count
 * shrinks the surplus rows are collapsed and can be shown again later. Every Show refreshes each
 * row's basics and DRC and then the usage display.
 */
using System.Linq;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using ProfileCollection = Com.ValmeRix.Timing.Device.Data.IDesignProfiles;

namespace Com.ValmeRix.Timing.Device.WPF.Multiprofile
{
    /// <summary>
    /// Base implementation for updating a multiprofile configuration editor which makes assumptions about what kinds of rows should be created.
    /// </summary>
    public abstract class MultiprofileEditorController<TDesign> : IMultiprofileEditorController
        where TDesign : ISingleDeviceDesign
    {
        public readonly TDesign Design;

        /// <summary>
        /// Set to false at the end of the first Show, so the panel is cleared and rebuilt only
        /// once.
        /// </summary>
        private bool _First_Show = true;

        public MultiprofileEditorController( TDesign design )
        {
            Design = design;

            // Because these handlers are attached before any Show, a count change can add rows
            // early; the first Show then clears those rows and rebuilds them.
            Design.Config.Profiles.PropertyChanged        += Profiles_PropertyChanged;
            Design.Config.Profiles.DesignProfileOverwritten += Profiles_DesignProfileOverwritten;
        }

        ISingleDeviceDesign IMultiprofileEditorController.Design => (ISingleDeviceDesign) Design;

        public void Show()
        {
            if ( _First_Show )
            {
                // Removes whatever the panel already holds, so the rebuild starts from an empty
                // panel.
                UIUtils.Clear_Children( Panel_Profiles ); // clean up in the event of a redesign.
                
                _Update_Rows();

                _First_Show = false;
            }

            // The Cast throws if any child is not an IMultiprofileRowControl, so the panel must
            // hold only controls made by Create_Row_Control. Collapsed rows are refreshed too.
            foreach ( var row in Panel_Profiles.Children.Cast<IMultiprofileRowControl>() )
            {
                row.Update_Basics_And_DRC();
            }

            Update_NVM_Usage_Control();
        }

        public virtual void Update_NVM_Usage_Control()
        {
        }

        /// <summary>
        /// Which panel (generally Grid or StackPanel) owns all of these controls.
        /// </summary>
        protected abstract StackPanel Panel_Profiles { get; }

        /// <summary>
        /// Create a new row control for the profile specified.
        /// </summary>
        protected abstract IMultiprofileRowControl Create_Row_Control( IDesignProfile profile );

        private void Profiles_PropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
        {
            // Only a change in the profile count affects the rows; every other property change is
            // ignored here.
            if ( e.PropertyName == nameof( ProfileCollection.Num_Profiles ) )
            {
                _Update_Rows();
            }
        }

        private void Profiles_DesignProfileOverwritten( object sender, DesignProfileOverwrittenEventArgs e ) => Update_NVM_Usage_Control();

        private void _Update_Rows()
        {
            int num_profiles = Design.Config.Profiles.Num_Profiles;
            int num_rows     = Panel_Profiles.Children.Count;

            // Create
            for ( int i = 0; i < num_profiles; i++ )
            {
                // Only indexes past the existing rows get a new control. For example, with 2 rows
                // and 4 profiles, rows are created for profiles 2 and 3.
                if ( i >= num_rows )
                {
                    var profile = Design.Config.Profiles.Profile( i );

                    var row = Create_Row_Control( profile );

                    var index = Panel_Profiles.Children.Add( (System.Windows.UIElement) row );
                }
            }

            // Counts again so that the visibility pass covers the rows just added.
            num_rows = Panel_Profiles.Children.Count;

            // Set visibility
            for ( int i = 0; i < num_rows; i++ )
            {
                // For example, with 4 rows and a count that drops to 2, rows 2 and 3 collapse. If
                // the count then rises to 3, row 2 is made visible again without being recreated.
                Panel_Profiles.Children[ i ].Visibility = i < num_profiles ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }
    }
}
