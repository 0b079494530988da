/*
 * Base class for the EEVB panels, holding the board as ICommonEEVB1 and, when bound through the
 * API, the API as well. Both Bind overloads call Unbind first and then cast the board to
 * ICommonEEVB1, so a board of another type makes Bind throw InvalidCastException.
 */
using System;
using System.Windows;

using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.API;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
    public class CommonEEVB1UserControl : EVBUserControl
    {
        private ICommonEEVB1 _eevb;
        private ICommonEEVBAPI1 _api;


        public CommonEEVB1UserControl() : base()
        {
        }

        /// <summary>
        /// Set only by the Bind overloads.
        /// </summary>
        public ICommonEEVB1 EVB { get { return _eevb; } private set { _eevb = value; } }

        /// <summary>
        /// Set only by Bind(ICommonEEVBAPI1). The board-only overload leaves it as it was after
        /// Unbind.
        /// </summary>
        public ICommonEEVBAPI1 API { get { return _api; } private set { _api = value; } }

        // ----------------------------------------------------------------
        public virtual void Bind(ICommonEEVBAPI1 api)
        {
            Unbind();

            // save api
            this.API = api;

            // Convert to commom
            this.EVB = (ICommonEEVB1) this.API.EEVB;
        }
        // ----------------------------------------------------------------
        public override void Bind(IEVB board)
        {
            // Used by subclasses that have only a board, as the spare GPIO and voltage divider
            // panels do.
            Unbind();

            // Convert to commom
            this.EVB = (ICommonEEVB1)board;
        }
        // ----------------------------------------------------------------
        // Marks the start of a step in the trace log.
        protected void Write_Log_Begin_Subentry(string text) => System.Diagnostics.Trace.WriteLine(text);
    }
}
