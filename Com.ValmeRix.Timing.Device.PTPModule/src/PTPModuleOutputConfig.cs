/*
 * Output frequency settings: a read-only, expandable list of output pin configs and a FREQOUT
 * frequency string. Bind rebuilds the pin list from the module's Num_Outputs, unless the design is
 * being deserialized, in which case the stored list is kept. The condition registered for
 * Output_Pins is true for M68 and M64 boards and is read from Config when evaluated.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data;

[System.Serializable]
public class PTPModuleOutputConfig :
    AccuTimeConfigurableProperty<PTPModuleOutputConfig> {

    ////////////////////////////////

    public PTPModuleOutputConfig() { }

    ////////////////////////////////

    [Category("Output Frequencies")]
    [Display(Name = "Output Pins",
        Description = "This contains the output frequency pins that need to be configured for this module.")]
    [RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ReadOnly(true)]
    public MxxOutputConfigList Output_Pins {
        get { return Get_Prop<MxxOutputConfigList>("Output_Pins"); }
        set { Set_Object_Prop("Output_Pins", value); }
    }

    [Category("Output Frequencies")]
    [DefaultValue("10 MHz")]
    [RefreshProperties(RefreshProperties.All)]
    [PTPAdvancedFeature]
    [Display(Name = "FREQOUT Frequency",
        Description = "Defines the frequency on the FREQOUT pin.")]
    public string FREQOUT_Frequency {
        get { return Get_Prop<string>("FREQOUT_Frequency"); }
        set { Set_Prop("FREQOUT_Frequency", value); }
    }

    ////////////////////////////////

    public override void Bind(PTPModuleConfig config) {
        base.Bind(config);

        // Returning here keeps the pin list loaded from the saved design, so deserialized pin
        // settings are not replaced by fresh ones.
        if (config.Design.Is_Deserializing) {
            return;
        }

        // Outside deserialization, every Bind throws away the existing list and all of its pin
        // settings.
        Output_Pins = new MxxOutputConfigList();

        // Example: Num_Outputs 3 gives pins with categories Output_1, Output_2 and Output_3. Zero
        // or a negative count leaves the list empty.
        for (int i = 0; i < config.Module.Num_Outputs; ++i) {
            var mxx_output = new MxxOutputConfig() {
                Design_Error_Category = "Output_" + (i + 1).ToString()
            };

            // Each pin is bound to the same module config before it is added to the list.
            mxx_output.Bind(config);

            Output_Pins.Add(mxx_output);
        }

    } // Bind

    ////////////////////////////////

    protected override void Add_Hide_Conditions() {
        Prop_Condition_Dict.Add("Output_Pins", () => Config.Module_Selection == MxxBoardType.M68 ||
            Config.Module_Selection == MxxBoardType.M64);
    }

} // Class
