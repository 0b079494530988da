/*
 * Lists every part that supports design import, sorted by Name_For_Sort, in a grid, and stores the
 * focused part's ID in the shared wizard data as the import target for the following pages. Show
 * rebuilds the list on each visit, and the TimingAPI locked-feature event it subscribes to
 * rebuilds it again. Every rebuild except the first visit clears the grid focus, so a part has to
 * be picked again. The Next button is enabled only while a row is focused, and double-clicking a
 * row advances the wizard.
 */
using static Com.ValmeRix.Timing.ClockBuilderApp.Wizard.CBProWizardEngine;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Xpf.Data;
using DevExpress.Xpf.Grid;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls
{
    /// <summary>
    /// Interaction logic for ImportDesignSelectDevicePageControl.xaml
    /// </summary>
    public partial class ImportDesignSelectDevicePageControl : WizardPageControl
    {
        #region Private Fields

        /// <summary>
        /// The grid's ItemsSource; the unbound Name column indexes this list by ListSourceRowIndex,
        /// so it must stay the same list that is bound to the grid.
        /// </summary>
        private IList<Part> Import_Parts;

        #endregion

        #region Constructors

        public ImportDesignSelectDevicePageControl()
        {
            this.InitializeComponent();
            this.Sizes_To_Parent();

            this.View1.FocusedRowChanged += this.View1_FocusedRowChanged;
            this.View1.RowDoubleClick += this.View1_RowDoubleClick;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Assumes the host wizard is a CBProWizardEngine; the cast throws InvalidCastException for
        /// any other host.
        /// </summary>
        protected CBProWizardEngineData Data => ((CBProWizardEngine)this.Wizard).Data;

        #endregion

        #region Public Methods

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.Wizard.Wizard_Control.Title = this.Data.Language.App_Wizard;            

            // force is false only for the FirstTime mode, so returning to the page or a
            // locked-feature change clears the previous selection.
            this.Update(mode != WizardShowPageMode.FirstTime);

            TimingAPI.LockedFeatureEnableChanged += this.TimingAPI_LockedFeatureEnableChanged;
        }

        #endregion

        #region Private Methods

        private void View1_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            this.Update_Button_State();

            // A cleared focus leaves Import_Target_Part_ID at its last value; only the Next button
            // reflects the loss of selection.
            if (this.View1.FocusedRow != null)
            {
                var p = (Part)this.View1.FocusedRow;
                this.Data.Import_Target_Part_ID = p.ID;
            }
        }

        private void View1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            this.Wizard.Goto_Next();
        }

        private void TimingAPI_LockedFeatureEnableChanged(object sender, EventArgs e)
        {
            this.Update(true);
        }

        private void Update(bool force = false)
        {
            TimingAppUtils.Log($"Initializing device selection for import design");

            // Filters the parts returned for a null function to those with Supports_Design_Import,
            // then orders them by Name_For_Sort.
            var new_parts = TimingUtils.Parts_For_Function(null)
                .Where(p => p.Supports_Design_Import)
                .OrderBy(p => p.Name_For_Sort)
                .ToList();
            this.Import_Parts = new_parts;

            this.Wizard.Set_Header("Select a Part to Import-HEX to ...", null);
            this.Grid1.ItemsSource = this.Import_Parts;
            // scroll to 1st part
            UIUtils.Run_On_UI_Thread_Async(DispatcherPriority.Render, () =>
            {
                // Queued at Render priority so it runs after the new ItemsSource is set; an empty
                // list skips the scroll.
                if (this.Import_Parts.Count > 0)
                    this.View1.ScrollIntoView(this.Import_Parts[0]);

                // Setting InvalidRowHandle removes the focus, and Update_Button_State then
                // disables Next until a row is chosen.
                if (force)
                    this.View1.FocusedRowHandle = GridControl.InvalidRowHandle;

                this.Update_Button_State();
            });
        }

        private void Update_Button_State()
        {
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, this.View1.FocusedRow != null);
        }

        private void Grid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // The Warning column is always blank, and Name is only supplied on reads; for example,
            // a Name_Friendly of "X" displays as "X Device".
            if (e.Column.FieldName == "Warning")
                e.Value = "";
            if (e.Column.FieldName == "Name")
            {
                if (e.IsGetData)
                {
                    var p = this.Import_Parts[e.ListSourceRowIndex];
                    e.Value = p.Name_Friendly + " Device";
                }
            }
        }

        #endregion
    }
}
