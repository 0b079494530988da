using System.Windows;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// Generic ModeLess Window Tracker
    /// </summary>
    /// <typeparam name="TWindow">Any user window - must be a descendent of Window</typeparam>
    /// <remarks>
    /// Tracks a unique instance of a modeless window
    /// Does not allow multiple instances at the same time to be open
    /// 
    /// USAGE:
    /// ================================================================================
    /// PRIVATE
    /// ================================================================================
    ///     static private readonly ModelessWindowTracker<CalcForm> WT = new ModelessWindowTracker<CalcForm>();
    ///     
    /// ================================================================================
    /// PUBLIC
    /// ================================================================================
    /// 
    ///     /// <summary>
    ///     /// Windows Clacular.
    ///     /// </summary>
    ///     /// <remarks>
    ///     /// Zero threading. Modeless. Unique instance.
    ///     /// </remarks>
    ///     static public CalcForm Calc()
    ///     {
    ///         // If already created, show it, and return;
    ///         if (WT.Show_If_Registered())
    ///             return WT.Window ;
    /// 
    ///         // Else - create a new one
    /// 
    ///         var w = new CalcForm();
    ///         WT.Register(w);
    ///         w.Closed += (s, e) => { WT.Close_If_Open (); };
    ///         w.Show();
    /// 
    ///         return w;
    ///     }       
    ///     
    /// </remarks>    
    public class ModelessWindowTracker<TWindow> where TWindow : Window 
    {

        /// <summary>
        /// Every call on this generic wrapper passes typeof(TWindow) with a null second argument,
        /// so one registration is kept per window type across all instances of this class that
        /// share that type argument only if the inner tracker keys on type; this instance owns its
        /// own inner tracker.
        /// </summary>
        private ModelessWindowsTracker _tracker = new ModelessWindowsTracker();
        
        /// <summary>
        /// Constructor
        /// </summary>
        public ModelessWindowTracker()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="window">Window Instance</param>
        public ModelessWindowTracker ( TWindow window )
        {
            // Register the window
            Register ( window ) ;
        }


        /// <summary>
        /// Get the window object
        /// </summary>
        public TWindow Window
        {
            // Wrapper - for ease of use
            get { return  (TWindow) _tracker.Window ( typeof ( TWindow ), null ) ; }
        }

        /// <summary>
        /// If the window is registered, make sure it is visible
        /// </summary>
        /// <returns>True: Registered and visible</returns>
        public bool Show_If_Registered ()
        {
            // Wrapper - for ease of use
            return _tracker.Show_If_Registered ( typeof ( TWindow ), null ) ;
        }

        /// <summary>
        /// Register a modeless window
        /// </summary>
        /// <param name="window">Window object</param>
        /// <remarks>
        /// MUST be called before the window is shown
        /// </remarks>
        public void Register ( TWindow window )
        {
            // Wrapper - for ease of use
            _tracker.Register ( window) ;
        }

        /// <summary>
        /// Close and window and unregister it
        /// </summary>
        /// <remarks>
        /// Only if actually open
        /// </remarks>
        public void Close_If_Open ()
        {            
            // If we have a window
            if ( this.Window != null && Window.IsLoaded )
            {
                // Close it
                Window.Close () ;
            }

        }
        
    }
     
}
