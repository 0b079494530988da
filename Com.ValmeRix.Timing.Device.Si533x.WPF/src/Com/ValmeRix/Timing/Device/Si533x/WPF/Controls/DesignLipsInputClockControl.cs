namespace Com.ValmeRix.Timing.Device.Si533x.WPF.Controls
{
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Si533x.Data;
    using Com.ValmeRix.Timing.WPF.Controls;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Combo that lets the user pick which output uses the low-jitter profile at profileIndex; it
    /// lists only enabled outputs assigned to that profile, and stays disabled when the profile's
    /// Enable_Lowest_Jitter is not true.
    /// </summary>
    internal class DesignLipsInputClockControl : ComboEditControl<string>
    {
        /* ================================
         * Variables
         * ================================
         */
        private Si533xDesign design;

        private Si533xProfile profile;

        private int profileIndex;

        /* ================================
         * Con(De)structors
         * ================================
         */
        public DesignLipsInputClockControl()
        {
        }

        /* ================================
         * Access
         * ================================
         */
        public void Bind(Si533xDesign design, int profileIndex)
        {
            // Retem els parametres
            this.design = design;
            // The index is kept because UpdateValidView and IsProfileOutput look the profile up
            // again by it; it must be a valid index into Profiles or the lookup below throws.
            this.profileIndex = profileIndex;

            // Busquem el perfil
            this.profile = design.Config.Misc.Profiles[profileIndex];

            // Le fem un Handler als canvis del perfil
            this.profile.Add_PropertyChanged_Weak_Handler(this.Profile_PropertyChanged);

            // Un Handler per a cada sortida. Aixi capturem els canvis el entrar en mode REG
            foreach (var o in design.Config.Outputs)
            {
                // Every output is watched, not just the ones on this profile, because a Mode or
                // profile index change on any output can add it to or drop it from the list.
                o.Add_PropertyChanged_Weak_Handler(this.Output_PropertyChanged);
            }

            // I actualitzem
            this.UpdateView();
        }

        /* ================================
         * Handlers
         * ================================
         */
        private void Output_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Mode and profile index changes matter here: a Disabled output is filtered out of the
            // list, and the profile index decides which profile an output belongs to.
            if (e.PropertyName == ClockConfig.Mode_Key || e.PropertyName == Si533xClockOutputConfig.Profile_Index_Key)
            {
                this.UpdateView();
            }
        }

        private void Profile_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Rebuilds when the profile's watched property changes, so the combo turns on or off
            // with the enable check bound to the same key in DesignVCOControl.
            if (e.PropertyName == EncryptedStrings.Get(5403))
            {
                this.UpdateView();
            }
        }

        /* ================================
         * View
         * ================================
         */
        private void UpdateView()
        {
            // Netejem
            this.Unbind();

            // Si el perfil de laser esta deshabilitat, desactivem aquesta sortida
            if (this.profile?.Enable_Lowest_Jitter != true)
            {
                // Carreguem la opció de 'none' i deshabilitem el control
                this.UpdateNoneView();
                // Returning here keeps the control disabled; UpdateValidView is only reached when
                // the profile is enabled.
                return;
            }

            // Carreguem els possibles valors
            this.UpdateValidView();

            // Si cap es valid
            this.IsEnabled = true;
        }

        /// <summary>
        /// Resetejem de tal manera que el control perd l'enabled i només mostra
        /// l'opció del buit.
        /// </summary>
        private void UpdateNoneView()
        {
            // Reset to an empty list so only the none entry shows.
            this.Init(new List<string>(), false, false);
            this.IsEnabled = false;
        }

        /// <summary>
        /// Mostrem la llista de sortides i habilitem el control
        /// </summary>
        private void UpdateValidView()
        {
            // Outputs whose Mode is Disabled are never offered, even if their Profile_Index
            // matches.
            var outputs = this.design.Config.Outputs.Items
                .Where(this.IsProfileOutput)
                .Select(o => o.User_Name)
                .ToArray();

            // Si no hi han sortides disponibles, desactivem el control
            if (outputs.Any())
            {
                // Actualitzem els valors
                this.Bind(this.design.Config.Misc.Profiles[this.profileIndex], EncryptedStrings.Get(5444), outputs);
                // Return so the fallback below does not wipe the list just bound.
                return;
            }

            // Netejem
            this.UpdateNoneView();
        }

        /* ================================
         * Method overrides
         * ================================
         */
        protected override string Caption_For_None(ComboEditCaptionMode mode)
		{
            // The none caption depends on the enabled state, so it differs between a disabled
            // profile and an enabled one with nothing chosen.
            if (this.profile?.Enable_Lowest_Jitter != true)
            {
                return EncryptedStrings.Get(51);
            }

            return EncryptedStrings.Get(58);
		}

        /* ================================
         * Aux
         * ================================
         */
        private bool IsProfileOutput(Si533xClockOutputConfig output)
		{
            // Disabled outputs are excluded before the index test, so a stale Profile_Index on a
            // disabled output has no effect.
            if (output.Mode == ClockConfigMode.Disabled)
            {
                return false;
            }

            return output.Profile_Index == this.profileIndex;
		}
    }
}
