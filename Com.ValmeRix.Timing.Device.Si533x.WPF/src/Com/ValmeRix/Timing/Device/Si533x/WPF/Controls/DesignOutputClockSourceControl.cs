/*
 * A combo box that chooses whether an output takes its signal from Crystal or Clock. It can be
 * bound straight to an output or through a design and clock name. Either way it listens for Mode
 * changes and rebuilds its list, offering the two sources while the output is enabled and an
 * empty, disabled list while it is Disabled. Caption overrides supply the text for the empty and
 * none entries and for the two sources.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.WPF.Controls
{
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Si533x.Data;
    using Com.ValmeRix.Timing.Device.WPF.Misc;
    using Com.ValmeRix.Timing.WPF.Controls;
    using System.Collections.Generic;
    using System.ComponentModel;

    public class DesignOutputClockSourceControl : ComboEditControl<Si533xClockOutputSource>, IBindOutputClock, IBindClock<Si533xDesign>
    {
        /* ================================
         * Variables
         * ================================
         */
        private Si533xClockOutputConfig output;

        /* ================================
         * Con(De)structors
         * ================================
         */
        public DesignOutputClockSourceControl()
        {
        }

        /// <summary>
        /// Looks the output up by name among the design's outputs.
        /// </summary>
        public void Bind(Si533xDesign design, string clock_name)
        {
            var output = design.Config.Outputs[clock_name];
            if (output == null)
            {
                // With no output by that name nothing is bound: no handler is attached and the
                // combo keeps whatever state it had.
                return;
            }

            this.Bind(output);
        }

        /* ================================
         * Access
         * ================================
         */
        public void Bind(Si533xClockOutputConfig output)
        {
            this.output = output;

            // Escoltem les propietats
            this.output.Add_PropertyChanged_Weak_Handler(this.Output_PropertyChanged);

            this.UpdateView();
        }

        /* ================================
         * Handlers
         * ================================
         */
        private void Output_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Mode decides whether the list is offered, so other properties are ignored.
            if (e.PropertyName == ClockConfig.Mode_Key)
            {
                this.UpdateView();
            }
        }

        /* ================================
         * View
         * ================================
         */
        protected override string Caption_For_Empty(ComboEditCaptionMode mode)
        {
            // The empty and none entries share one caption.
            return EncryptedStrings.Get(51);
        }

        protected override string Caption_For_None(ComboEditCaptionMode mode)
        {
            return EncryptedStrings.Get(51);
        }

        protected override string Caption_Fixed(ComboEditCaptionMode mode, Si533xClockOutputSource item)
        {
            if (item == Si533xClockOutputSource.Crystal)
            {
                return EncryptedStrings.Get(79);
            }

            if (item == Si533xClockOutputSource.Clock)
            {
                // Clock gets one caption when shown inline and another in every other caption
                // mode.
                if (mode != ComboEditCaptionMode.Inline)
                {
                    return EncryptedStrings.Get(5483);
                }

                return EncryptedStrings.Get(5512);
            }

            // Any other source value falls back to the base caption.
            return base.Caption_Fixed(mode, item);
        }

        private void UpdateView()
        {
            // Actualitzem
            this.Unbind();

            // Si el perfil de laser esta deshabilitat, desactivem aquesta sortida
            if (this.output.Mode != Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Disabled)
            {
                // Unbind runs first so a rebuild does not stack a second binding. The list is then
                // bound to the output under a fixed property key with exactly two choices.
                this.Bind(this.output, EncryptedStrings.Get(5523), new List<Si533xClockOutputSource>()
                {
                    Si533xClockOutputSource.Crystal,
                    Si533xClockOutputSource.Clock
                });

                // Si cap es valid
                this.IsEnabled = true;
                return;
            }

            // Resetejem
            this.Init(new List<Si533xClockOutputSource>());
            // A disabled output keeps an empty list and a disabled control until Mode changes
            // again.
            this.IsEnabled = false;
        }

        /* ================================
         * Aux
         * ================================
         */
        #region IBindClock<Si533xDesign>

        object IBindClock<Si533xDesign>.Tag
        {
            // The interface's Tag forwards to the control's own Tag, so both names read and write
            // the same value.
            get => this.Tag;
            set => this.Tag = value;
        }

        #endregion
    }
}
