using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using System;
using System.Windows;
using System.Collections.Specialized;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>
    ///  Represents a caption control that displays a summarized value of a device clock config 
    ///  and can popup a modal window with complete settings when clicked or after a picker button is pressed. 
    /// </summary>
    public class Si538xInputClockEnablePopupEdit : PopupEditControlWithManager<Si538xInputClockEnableControl>
    {
        private ClockEnableDictionary Enables;
        private Si538xDesign Design;

        /// <summary> Default constructor. </summary>
        public Si538xInputClockEnablePopupEdit()
        {
            // The popup control is bound lazily, just before it opens, so it always sees the
            // current design and enables.
            this.Manager.BeforePopup += new EventHandler(Manager_BeforePopup);

                // Unloading detaches from the dictionary so a long-lived collection does not keep
                // raising events into a control that is no longer shown.
                Unloaded += new RoutedEventHandler( Si538xInputClockEnablePopupEdit_Unloaded );
        }
        /// <summary> Binds a collection of input clock enables to the control. </summary>
        public void Bind( Si538xDesign design, ClockEnableDictionary enables )
        {
            // Detach from the previously bound dictionary so a rebind never leaves it calling
            // Evaluate on this control.
            if ( Enables != null )
                Enables.CollectionChanged -= new NotifyCollectionChangedEventHandler( Enables_CollectionChanged );

                Design = design;
            Enables = enables;
            Enables.CollectionChanged += new NotifyCollectionChangedEventHandler(Enables_CollectionChanged);
            Evaluate();
        }
        private void Enables_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Evaluate();
        }
        private void Manager_BeforePopup(object sender, EventArgs e)
        {
            // The -1 is passed as is to the popup control; its meaning is defined by that
            // control's Bind.
            Manager.Control.Bind( Design, -1, Enables );
        }
        private void Si538xInputClockEnablePopupEdit_Unloaded( object sender, RoutedEventArgs e )
        {
            if ( Enables != null )
                Enables.CollectionChanged -= new NotifyCollectionChangedEventHandler( Enables_CollectionChanged );
        }
        private void Evaluate()
        {
        }
    }
}
