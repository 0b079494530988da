/*
 * Holds the SyncE settings for one port: the port the entry applies to, whether ESMC messages are
 * sent, and an output quality level for each frequency option. The port is kept in a plain field
 * rather than in the base store, and the parent SyncE configuration fills it in when it creates
 * entries.
 */
using Com.ValmeRix.Timing.Device.Data;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public class PTPModuleSyncEPortConfig : AccuTimeConfigurableProperty<PTPModuleSyncEPortConfig>
    {
        /// <summary>
        /// Kept outside Get/Set, so the port is not part of the base class's property store and has
        /// no hide condition.
        /// </summary>
        private MxxPort _Port;

        public PTPModuleSyncEPortConfig() { }

        /// <summary>
        /// Hidden from the grid because it identifies which port the entry belongs to rather than
        /// being a user setting.
        /// </summary>
        [Browsable(false)]
        public MxxPort Port
        {
            get
            {
                return _Port;
            }
            set
            {
                _Port = value;
            }
        }

        [PTPAdvancedFeature]
        [Display(
            Name = "Enable ESMC",
            Description = "Enable ESMC message transmission.")]
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Category("SyncE")]
        public bool ESMC_Enabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(PTPSyncEOutputQL.OPT1.Auto)]
        [Category("SyncE")]
        [Display(
            Name = "Output QL",
            Description = "The quality level of the SyncE output.")]
        public PTPSyncEOutputQL.OPT1 SyncE_Output_QL_OPT1
        {
            get { return Get<PTPSyncEOutputQL.OPT1>(); }
            set { Set(value); }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Category("SyncE")]
        [Display(
            Name = "Output QL",
            Description = "The quality level of the SyncE output.")]
        [DefaultValue(PTPSyncEOutputQL.OPT2.Auto)]
        public PTPSyncEOutputQL.OPT2 SyncE_Output_QL_OPT2
        {
            get { return Get<PTPSyncEOutputQL.OPT2>(); }
            set { Set(value); }
        }


        /// <summary>
        /// Both quality-level properties are registered with predicates that always return true, so
        /// they report hide whatever the role or option. ESMC_Enabled has no condition.
        /// </summary>
        protected override void Add_Hide_Conditions()
        {
            Prop_Condition_Dict.Add("SyncE_Output_QL_OPT1", () => { return true; });
            Prop_Condition_Dict.Add("SyncE_Output_QL_OPT2", () => { return true; });
        }
    }
}
