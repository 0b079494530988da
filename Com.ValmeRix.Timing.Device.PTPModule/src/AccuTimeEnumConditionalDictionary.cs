/*
 * Builds one table of enum values that should be unavailable for selection, each paired with one
 * or more conditions read from the bound PTPModuleConfig. Each condition is a lambda over
 * this.Config, so it is evaluated when queried and follows later changes to the clock profile,
 * role, module capabilities or advanced mode, not the state at construction. Keys of several enum
 * types (roles, profiles, network environments, transports, transfer modes, ports, oscillators,
 * message formats) share this one dictionary.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PTPModule.Misc;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public class AccuTimeEnumConditionalDictionary : ConditionalDictionary<Enum>
    {
        private PTPModuleConfig Config;

        public AccuTimeEnumConditionalDictionary(PTPModuleConfig config)
            : base(EvaluationStrategy.OneOrMoreTrue)
        {
            this.Config = config;

            Func<bool> Is_Default_Profile = () => { return this.Config.Role_Config.Clock_Profile == PTPClockProfile.Default; };
            Func<bool> Is_Telecom_Profile = () => { return this.Config.Role_Config.Clock_Profile == PTPClockProfile.PowerC37_238_2011; };
            Func<bool> Is_Telecom17_Profile = () => { return this.Config.Role_Config.Clock_Profile == PTPClockProfile.PowerC37_238_2017; };
            Func<bool> Is_Milan_Profile = () => { return this.Config.Role_Config.Clock_Profile == PTPClockProfile.ITUT_G_8265_1; };
            Func<bool> Is_Multicast_Profile = () => { return this.Config.Role_Config.Clock_Profile == PTPClockProfile.ITUT_G_8275_2; };

            Func<bool> Is_Advanced_Mode_Disabled = () => { return this.Config.Advanced_Mode_Enabled == false; };
            Func<bool> Does_Not_Have_Transferring_Support = () => { return this.Config.Role_Config.Clock_Profile == null; };

            Func<bool> Not_Support_SyncE = () => { return this.Config.Module.Supports_SyncE == false; };
            Func<bool> Supports_SyncE_And_Hybrid_PTS = () => { return (this.Config.Module.Board_Type == MxxBoardType.M64 || this.Config.Module.Board_Type == MxxBoardType.M68); };

            Func<bool> Not_Has_Boundary_Support = () => { return this.Config.Module.Has_Boundary_Support == false; };
            Func<bool> Not_Has_Master_Support = () => { return this.Config.Module.Has_Master_Support == false; };
            Func<bool> Not_Has_Slave_Support = () => { return this.Config.Module.Has_Slave_Support == false; };

            // True only when a profile is set and it is none of Default, ITUT_G_8265_1 or
            // ITUT_G_8275_2; for example PowerC37_238_2011 gives true, while a null profile gives
            // false.
            Func<bool> Is_Restricted_Profile = () =>
            {
                return !Is_Default_Profile() &&
                       !Is_Milan_Profile() &&
                       !Is_Multicast_Profile() &&
                       !Does_Not_Have_Transferring_Support();
            };

            this.Add(PTPClockRole.BC, Not_Has_Boundary_Support);
            this.Add(PTPClockRole.GM, Not_Has_Master_Support);
            this.Add(PTPClockRole.OCSlave, Not_Has_Slave_Support);

            this.Add(PTPClockProfile.ITUT_G_8275_1, Not_Support_SyncE);

            // Generic stays available for both PowerC37_238 profiles even though they count as
            // restricted: with PowerC37_238_2017 the second term is false, so only Engineered is
            // disabled.
            this.Add(PTPNetworkEnvironment.Generic, () => { return Is_Restricted_Profile() && !Is_Telecom_Profile() && !Is_Telecom17_Profile(); });
            this.Add(PTPNetworkEnvironment.Engineered, Is_Restricted_Profile);
            this.Add(PTPNetworkEnvironment.FullPathSupport, Not_Support_SyncE);

            this.Add(PTPTransport.ETH, () => { return !Is_Default_Profile(); });

            this.Add(PTPTransport.IPv4, Is_Restricted_Profile);
            this.Add(PTPTransport.IPv6, Is_Restricted_Profile);

            // PTPTransferMode Disablement Criteria
            this.Add(PTPTransferMode.UnicastMaster, Is_Restricted_Profile);
            // A second condition for the same key; with the OneOrMoreTrue strategy the value is
            // disabled if either registered condition holds.
            this.Add(PTPTransferMode.UnicastMaster, Not_Has_Master_Support);
            this.Add(PTPTransferMode.UnicastSlave, () =>
            {
                return Is_Restricted_Profile() || this.Config.Role_Config.Clock_Role == PTPClockRole.GM;
            });
            this.Add(PTPTransferMode.UnicastSlave, Not_Has_Slave_Support);
            // Under Default, ITUT_G_8275_2 or a null profile, UnicastBoth is disabled only when
            // the role is GM; under every other profile it is disabled regardless of role.
            this.Add(PTPTransferMode.UnicastBoth, () =>
            {
                if (Is_Default_Profile() || Is_Multicast_Profile() || Does_Not_Have_Transferring_Support())
                    return this.Config.Role_Config.Clock_Role == PTPClockRole.GM;
                return true;
            });
            this.Add(PTPTransferMode.UnicastBoth, Not_Has_Boundary_Support);
            // Multicast stays available only with the Default profile or with no profile set.
            this.Add(PTPTransferMode.Multicast, () => { return !Is_Default_Profile() && !Does_Not_Have_Transferring_Support(); });

            // A condition that always returns true keeps the value permanently unavailable, here
            // and for TODMessageFormat.Custom.
            this.Add(MxxPort.None, () => { return true; });

            // MxxOscillator Disablement Criteria
            this.Add(MxxOscillator.AddOnOCXO, Supports_SyncE_And_Hybrid_PTS);
            this.Add(MxxOscillator.OnboardTCXO, Supports_SyncE_And_Hybrid_PTS);
            this.Add(MxxOscillator.OnboardTCVCX, () => { return !Supports_SyncE_And_Hybrid_PTS(); });
            this.Add(MxxOscillator.Custom, Is_Advanced_Mode_Disabled);

            // TOD Message Format
            this.Add(TODMessageFormat.Custom, () => { return true; });
        }
    }
}
