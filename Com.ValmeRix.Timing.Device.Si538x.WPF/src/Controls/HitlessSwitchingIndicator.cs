/*
 * Shows an indicator for one PLL while the design's hitless switching helper marks that PLL as in
 * use, and disables or hides the elements the caller passed in. Setup stores the PLL and the
 * element lists, subscribes to item changes on the helper's PLL list and applies the state once.
 * Each later change re-runs UpdateState. Setup must run before any state is shown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {
    /// <summary>
    /// HitlessSwitchingIndicator.xaml 的交互逻辑
    /// </summary>
    internal partial class HitlessSwitchingIndicator : UserControl {
        private Si538xPLLConfig pllConfig;

        private IEnumerable<UIElement> elementsToDisable;

        private IEnumerable<UIElement> elementsToHide;

        public HitlessSwitchingIndicator() {
            InitializeComponent();
        }

        private Si538xHitlessSwitchingHelper HSW_Helper => pllConfig.Design.Config.HSW_Helper;

        public void Setup(Si538xPLLConfig pllConfig,
                          string description,
                          IEnumerable<UIElement> elementsToDisable,
                          IEnumerable<UIElement> elementsToHide) {
            // HSW_Helper still resolves through the old pllConfig here, so the handler is removed
            // from the previously bound helper before rebinding.
            if (this.pllConfig != null) {
                HSW_Helper.PLLs.ItemPropertyChanged -= PLLs_ItemPropertyChanged;
            }

            // With no helper for this design, the indicator is collapsed and nothing is
            // subscribed.
            if (pllConfig.Design.Config.HSW_Helper == null) {
                Visibility = Visibility.Collapsed;

                return;
            }

            this.pllConfig = pllConfig;

            this.elementsToDisable = elementsToDisable;

            this.elementsToHide = elementsToHide;

            HSW_Helper.PLLs.ItemPropertyChanged += PLLs_ItemPropertyChanged;

            ToolTip = $@"{description}";

            UpdateState();
        }

        /// <summary>
        /// Shorthand overload where the given elements are only disabled and none are hidden.
        /// </summary>
        public void Setup(Si538xPLLConfig pllConfig, string description, params UIElement[] elementsToDisable) {
            Setup(pllConfig, description, elementsToDisable, Enumerable.Empty<UIElement>());
        }

        private void PLLs_ItemPropertyChanged(object sender, ItemPropertyChangedEventArgs e) {
            UpdateState();
        }

        private void UpdateState() {
            // First throws if the helper's PLL list has no entry for this PLL.
            var use = HSW_Helper.PLLs.First(x => x.PLL == this.pllConfig).Use;

            // While the PLL is in use, the hide list is hidden, the disable list is disabled and
            // the indicator is shown; otherwise each is reversed.
            elementsToHide?.Do(x => x.SetVisible(!use));

            this.elementsToDisable?.Do(x => x.IsEnabled = !use);

            this.SetVisible(use);
        }
    }
}
