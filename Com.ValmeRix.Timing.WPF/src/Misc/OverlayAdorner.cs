using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// Overlay over existing window element and disable it
    /// </summary>
    public class OverlayAdorner : Adorner , IDisposable
    {
        /// <summary>
        /// Options
        /// </summary>
        public enum Option
        {
            /// <summary>
            /// Nothing happens - except you see another window
            /// </summary>
            None ,

            /// <summary>
            /// The adorned parent window is disabled
            /// </summary>
            DisableParent ,

            /// <summary>
            /// The parent window is BLURED
            /// </summary>
            BlurParent ,

            /// <summary>
            /// Standard options : Blur Parent and Disable Parent
            /// </summary>
            Standard,

            /// <summary>
            /// The overlay hides itself when the panel is disabled
            /// </summary>
            Hide_On_IsEnabled = 4,

            /// <summary>
            /// The overlay hides itself when the panel is hidden
            /// </summary>
            Hide_On_IsVisible = 8,
            /// <summary>
            /// The overlay's message is drawn in bold
            /// </summary>
            Bold = 16,
            // The Si538x regulators panel's option: a value of its own, not read by the adorner.
            RemoveBackgroundDimming = 32
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent_element">Existing window element to be disabled</param>
        /// <param name="top_element">Element to go on top</param>
        /// <remarks>
        /// The actual argument used in the FIRST parameter
        /// will be disabled, and be BLURRED
        /// </remarks>
        private OverlayAdorner ( FrameworkElement parent_element , 
                                UIElement top_element , 
                                Option option = Option.Standard ) : 
                    base ( parent_element )
        {
            // The parent is passed to the base constructor as the adorned element and also kept
            // here, so Show can change its effect and enabled state.
            Parent_Element = parent_element ;
            Top_Element = top_element ;
            // Options may still be changed after construction; the change takes effect on the next
            // Show.
            Options = option ; 
        }

        /// <summary>
        /// Parent element to be blurred and disabled
        /// </summary>
        public UIElement Parent_Element
        {
            get { return _parent_element ; }
            private set { _parent_element = value ; }
        }
        private UIElement _parent_element ;



        /// <summary>
        /// Top element 
        /// </summary>
        public UIElement Top_Element
        {
            get { return _top_element ; }
            private set { _top_element = value ; }
        }
        private UIElement _top_element ;

        /// <summary>
        /// Option
        /// </summary>
        public Option Options
        {
            get { return _option ; }
            set { _option = value ; }
        }
        Option _option ;

        /// <summary>
        /// Factory Constructor 
        /// </summary>
        /// <param name="parent_element"></param>
        /// <param name="top_element"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public static OverlayAdorner Nearest_Panel ( FrameworkElement parent_element ,
                                                     UIElement top_element ,
                                                     Option option = Option.Standard )
        {
            // Get the parent panel - This will be considered the top panel
            Panel panel = UIUtils.Find_Nearest_Parent_Or_Child<Panel> ( parent_element ) ;

            // Make sure we have one
            if ( panel == null )
                throw new Exception ( "No parent or child Panel found from Control type : " + parent_element.GetType () ) ;


            // The panel found, not the element passed in, is the one blurred and disabled.
            return new OverlayAdorner ( panel , top_element , option ) ;
        }

        /// <summary>
        /// Factory Constructor 
        /// </summary>
        /// <param name="parent_element"></param>
        /// <param name="tag"></param>
        /// <param name="top_element"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        /// <remarks>
        /// If the Panel tage is found, it will be used
        /// Otherwise, revert to the top Parent
        /// 
        /// // Example - to see the top Panel:
        ///     Panel panel =Utils.Find_Nearest_Parent_Or_Child<Panel>(this);
        /// </remarks>
        public static OverlayAdorner Nearest_Panel (   FrameworkElement parent_element ,
                                                       string tag,
                                                       bool fallback_to_top_panel,
                                                       UIElement top_element ,
                                                       Option option = Option.Standard)
        {
            //*************************************************************
            //*                 Look for the appropriate Panel
            //*************************************************************



            Panel panel = null ;

            //
            // Look for the parent or child Panel
            //
            var panels = new List<Panel> () ;
          
            // Direct parent
            if ( parent_element is Panel )
                panels.Add ( parent_element as Panel ) ;

            // Indirect parent
            panels.AddRange ( UIUtils.Find_Parents<Panel> ( parent_element ) );
            

            // Indirect child
            panels.AddRange (  UIUtils.Find_Controls<Panel> ( parent_element )  ) ;


            //
            // If it didn't find one - ABEND
            //
            if ( panels.Count == 0 )
                throw new Exception ( "No parent or child Panel found from Control type : " + parent_element.GetType () ) ;

            //
            // Look for the appropriate tag
            //
            foreach(var x in panels)
            {
                // Panels are searched in list order: the element itself, then its ancestors, then
                // its descendants, so the nearest tagged ancestor wins over any child.
                if ( x.Tag != null )
                {
                    // The tag match ignores case; a null tag argument would throw here once any
                    // panel has a tag.
                    if ( x.Tag.ToString ().ToLower () == tag.ToLower () )
                    {
                        // The first match stops the search, so duplicate tags further out are
                        // ignored.
                        panel = x ;
                        break ;
                    }
                }
            }

            //
            // Did we not find our tag?
            //
            if(panel == null)
            {
                // Do we fallback the parent?
                if ( fallback_to_top_panel )
                    panel = panels [ 0 ] ;
                else
                    throw new Exception ( "No parent or child Panel found from Control type : " + parent_element.GetType ()  + " with a tag of \"" + tag + "\"") ;
            }


            //*************************************************************
            //*             Return the constructed overlay
            //*************************************************************

            return new OverlayAdorner ( panel , top_element , option ) ;
        }



        /// <summary>
        /// Show the blurred and disable window
        /// </summary>
        public void Show ()
        {
            // If already showing, ignore
            if ( Is_Showing )
                return ;

            // Get any effects
            Parent_Effect = Parent_Element.Effect;

            // Blur ?
            if ( Options.In ( Option.BlurParent ) )
            {
                // Only a small Gaussian radius of 2 is used, so the panel's content stays
                // recognisable under the popup.
                BlurEffect eff = new BlurEffect () ;
                eff.KernelType = KernelType.Gaussian;
                eff.Radius = 2 ;

                // The earlier effect was saved into Parent_Effect just before this, so Hide can
                // put it back.
                Parent_Element.Effect = eff ;
            }

            if ( Options.In ( Option.Hide_On_IsEnabled ) )
                Parent_Element.IsEnabledChanged += Hide_When_False ;
            if ( Options.In ( Option.Hide_On_IsVisible ) )
                Parent_Element.IsVisibleChanged += Hide_When_False ;

            // Disable
            if ( Options.In ( Option.DisableParent ) )
            {
                // Hide always sets IsEnabled back to true, even if the panel was disabled before
                // Show.
                Parent_Element.IsEnabled = false ;
            }


            // The top element becomes this adorner's only visual child, as reported by
            // VisualChildrenCount and GetVisualChild.
            AddVisualChild ( Top_Element ) ;
            
            // Lets the adorner itself take keyboard focus while the parent is disabled.
            Focusable = true ;

            // There is no adorner layer until the element sits in a visual tree with one; then the
            // overlay is not added, but the blur and disable still apply.
            _adorner_layer = AdornerLayer.GetAdornerLayer ( Parent_Element );
            if ( _adorner_layer != null )
                _adorner_layer.Add ( this ) ;

            // Set last, so a second Show call is ignored until Hide runs.
            Is_Showing = true ;
        }

        /// <summary>
        /// Hide the blurred and disable window
        /// </summary>
        void Hide_When_False ( object sender , DependencyPropertyChangedEventArgs e )
        {
            if ( ! ( bool ) e.NewValue )
                Hide () ;
        }

        public void Hide ()
        {
            Parent_Element.IsEnabledChanged -= Hide_When_False ;
            Parent_Element.IsVisibleChanged -= Hide_When_False ;
            // If not showing ignore
            if ( Is_Showing == false )
                return ;

            // Cleanup
            if ( _adorner_layer != null )
                _adorner_layer.Remove ( this ) ;


            // Restore blurs
            Parent_Element.Effect = Parent_Effect ;

            // Enable
            Parent_Element.IsEnabled = true ;

            // Detach the top element so a later Show can add it again
            RemoveVisualChild ( Top_Element ) ;

            // Cleared after restore, so calling Show again sets the effect and state up fresh.
            Is_Showing = false ;

        }


        // ***************************************************************
        // *                        PRIVATE
        // ***************************************************************

        AdornerLayer _adorner_layer ;

        /// <summary>
        /// Holds the parent's effect from before Show, which may be null.
        /// </summary>
        Effect Parent_Effect ;

        /// <summary>
        /// Dispose only hides; it can be called more than once, since Hide ignores calls when not
        /// showing.
        /// </summary>
        void IDisposable.Dispose ()
        {
            // Calling Dispose or Hide twice does nothing the second time.
            Hide () ;
        }



        //*********************************************************************
        //*          This is our side - specifically to show the PPS
        //*********************************************************************
        bool Is_Showing ;

        /// <summary>
        /// Must agree with GetVisualChild, or WPF walks a child index that does not exist.
        /// </summary>
        protected override int VisualChildrenCount
        {
            // The count depends only on Top_Element being set, not on whether Show has run.
            get
            {
                // If we created the PPS, it is our child visual
                if ( Top_Element != null )
                    return 1 ;
                else
                    return 0 ;
            }
        }

        /// <summary>
        /// The top element is laid out over the whole adorned element, starting at its top left
        /// corner.
        /// </summary>
        protected override Size ArrangeOverride ( Size finalSize )
        {
            // If we created the PPS, it is our child visual
            if ( Top_Element != null )
            {
                // Render it on top of us
                Point t = new Point ( 0 , 0);

                // RenderSize is the adorned panel's last laid out size, so the popup covers
                // exactly that panel.
                Top_Element.Arrange ( new Rect ( t , AdornedElement.RenderSize ) ) ;

            }


            // The size offered is returned unchanged.
            return finalSize ;
        }

        /// <summary>
        /// Index 0 is the top element; any other index goes to the base class.
        /// </summary>
        protected override Visual GetVisualChild ( int index )
        {
            // If we created the PPS, it is our child visual

            if ( index == 0 )
            {
                // A null Top_Element falls through to the base call.
                if ( Top_Element != null )
                    return Top_Element ;
            }

            // The count reported is zero when Top_Element is null, so WPF does not ask for any
            // index in that case.
            return base.GetVisualChild ( index ) ;
        }

    }
}
