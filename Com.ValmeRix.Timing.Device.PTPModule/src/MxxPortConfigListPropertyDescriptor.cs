/*
 * Exposes one element of an MxxPortConfigList as its own property, so a property grid can show
 * each port as a separate row. The descriptor's internal name is "#" plus the zero-based index,
 * while DisplayName and Pin_ID count from one. GetValue and SetValue ignore the component argument
 * and go straight to the list slot at Index. DisplayName adds a Master or Slave suffix, worked out
 * from the port's transfer mode, the clock role and the network config's master and slave ports.
 */
namespace Com.ValmeRix.Timing.Device.PTPModule.Data;

using System;
using System.ComponentModel;

public class MxxPortConfigListPropertyDescriptor : PropertyDescriptor {

    private MxxPortConfigList List;
    /// <summary>
    /// Zero-based position into List. The constructor always overwrites the -1, so every read of
    /// List[Index] uses the index passed in.
    /// </summary>
    private int Index = -1;
    public MxxPort Port;

    ////////////////////////////////

    public MxxPortConfigListPropertyDescriptor(MxxPortConfigList list, MxxPort port,
            int idx) : base("#" + idx.ToString(), null) {
        this.List = list;
        Index = idx;
        Port = port;
    }

    ////////////////////////////////

    public int Pin_ID => Index + 1;

    ////////////////////////////////

    public override Type ComponentType => List.GetType();

    ////////////////////////////////

    public override bool IsReadOnly => true;

    ////////////////////////////////

    public override Type PropertyType => List.GetType();

    ////////////////////////////////

    public override bool CanResetValue(object component) => true;

    ////////////////////////////////

    public override object GetValue(object component) => List[Index];

    ////////////////////////////////

    public override void ResetValue(object component) { }

    ////////////////////////////////

    public override string DisplayName {
        // The checks run in order and later ones win. The transfer-mode suffix is only a first
        // guess. A GM clock role always forces Master. Otherwise an enabled, non-null Master_Port
        // decides by comparing itself to this port. Otherwise an enabled, non-null Slave_Port
        // gives Slave. Example: index 1, UnicastSlave, role not GM, Master_Port enabled and equal
        // to this port's Port gives "Port_2 (Master)".
        get {
            var port_config = List[Index];
            var nec = port_config.Config.Network_Config;
            var port_letter = string.Empty;
            // Transfer modes other than the two unicast ones leave the suffix empty, unless a
            // later check sets it.
            switch (port_config.Transfer_Mode) {
                case PTPTransferMode.UnicastMaster:
                    port_letter = " (Master)";
                    break;
                case PTPTransferMode.UnicastSlave:
                    port_letter = " (Slave)";
                    break;
            }

            if (port_config.Config.Role_Config.Clock_Role == PTPClockRole.GM) {
                port_letter = " (Master)";
            } else if (!nec.Prop_Disabled("Master_Port") && nec.Master_Port != null) {
                port_letter = (nec.Master_Port.Value == port_config.Port
                    ? " (Master)" : " (Slave)");
            } else if (!nec.Prop_Disabled("Slave_Port")
                        && nec.Slave_Port != null) {
                port_letter = " (Slave)";
            }
            return "Port_" + (Index + 1) + port_letter;
        }
    }

    ////////////////////////////////

    public override string Description => "This allows one to configure Port #" + Pin_ID;

    ////////////////////////////////

    public override void SetValue(object component, object value) {
        // The cast throws InvalidCastException for any non-null value that is not an
        // MxxPortConfig. The write replaces the list element at Index.
        List[Index] = (MxxPortConfig) value;
    }

    ////////////////////////////////

    public override bool ShouldSerializeValue(object component) => true;

}
