/*
 * Holds the network settings of a PTP module config as attribute-described properties kept in the
 * base property store: network environment, SyncE, and which port is master or slave.
 * Add_Hide_Conditions registers predicates keyed by property name. These predicates read the
 * config's clock role and profile and the module's SyncE support. They are lambdas, so they read
 * the current config whenever they are evaluated, not the values present at registration.
 */
using Com.ValmeRix.Timing.Device.Misc;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public class PTPModuleNetworkEnvironmentConfig : AccuTimeConfigurableProperty<PTPModuleNetworkEnvironmentConfig>
    {

        [Category("Network")]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Network Environment", Description = "This adjusts the loop control algorithm behavior according to the underlying network characteristics.")]
        [DefaultValue(PTPNetworkEnvironment.Generic)]
        [Required]
        public PTPNetworkEnvironment? Network_Env { get => Get_Property<PTPNetworkEnvironment?>(); set => Set_Property(value); }

        [Category("Network")]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "SyncE", Description = "Select whether to enable SyncE for the device.")]
        [Required]
        public Boolean SyncE { get => Get_Property<Boolean>(); set => Set_Property(value); }

        /// <summary>
        /// Marked as an advanced feature and, unlike the other four, not Required.
        /// </summary>
        [Category("Network")]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Use Both Master Ports", Description = "Unlocks both ports 1 and 2 as configurable master ports.")]
        [PTPAdvancedFeature()]
        public Boolean Use_All_Master_Ports { get => Get_Property<Boolean>(); set => Set_Property(value); }

        [Category("Network")]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Master Port", Description = "Select which port should be the master port.")]
        [Required]
        public MxxPort? Master_Port { get => Get_Property<MxxPort?>(); set => Set_Property(value); }

        [Category("Network")]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Slave Port", Description = "Select which port should be the slave port for the slave clock. The other port will not be configured.")]
        [DefaultValue(MxxPort.Port1)]
        [Required]
        public MxxPort? Slave_Port { get => Get_Property<MxxPort?>(); set => Set_Property(value); }

        protected override void Add_Hide_Conditions()
        {
            Boolean Is_G8265_1() => Config.Role_Config.Clock_Profile == PTPClockProfile.ITUT_G_8265_1;
            Boolean No_SyncE_Support() => !Config.Module.Supports_SyncE;
            Boolean Is_GM() => Config.Role_Config.Clock_Role == PTPClockRole.GM;

            // Master_Port gets two predicates: the first holds when the role is neither GM nor a
            // BC under G.8265.1, the second when the role is GM with Use_All_Master_Ports set.
            Prop_Condition_Dict.Add(nameof(Master_Port), () => !(Is_G8265_1() && Config.Role_Config.Clock_Role == PTPClockRole.BC) && !Is_GM());
            Prop_Condition_Dict.Add(nameof(Master_Port), () => Use_All_Master_Ports && Is_GM());
            Prop_Condition_Dict.Add(nameof(Use_All_Master_Ports), () => !Is_GM());
            Prop_Condition_Dict.Add(nameof(Slave_Port), () => Config.Role_Config.Clock_Role != PTPClockRole.OCSlave);
            // SyncE gets three predicates: the module lacks SyncE support, the profile is either
            // power profile (2011 or 2017), or the profile is G.8275.1.
            Prop_Condition_Dict.Add(nameof(SyncE), No_SyncE_Support);
            Prop_Condition_Dict.Add(nameof(SyncE), () => Config.Role_Config.Clock_Profile == PTPClockProfile.PowerC37_238_2011 || Config.Role_Config.Clock_Profile == PTPClockProfile.PowerC37_238_2017);
            Prop_Condition_Dict.Add(nameof(SyncE), () => Config.Role_Config.Clock_Profile == PTPClockProfile.ITUT_G_8275_1);
            // Network_Env is keyed only to the GM role.
            Prop_Condition_Dict.Add(nameof(Network_Env), Is_GM);
        }
    }
}
