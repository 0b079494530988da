using System.Linq;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
    /// <summary>
    /// The IDIV entry of the output selection control: the input pins whose function selection
    /// holds the given pin selection.
    /// </summary>
    public class Output_IDIV_Entry_Control : TextBlock
    {
        public void Bind_To_Output(Si5332PinControlledSelection selection, params Si5332ClockOutputConfig[] outputs)
        {
            if (outputs.Length == 0)
                return;
            this.Text = string.Join(", ", outputs[0].Design.Config.Misc.Input_Pins
                .Where(pin => (pin.Control_Function_Selection & selection) == selection)
                .Select(pin => pin.Name));
        }
    }

    /// <summary>
    /// Builds the project register assignment grid: a row below the control's rows with the
    /// settings of the design's register map (their number is known only from the design).
    /// </summary>
    public static class ProjectRegisterAssignmentGridBuilder
    {
        public static void Build(Si5332Design design, Grid root)
        {
            root.RowDefinitions.Add(new RowDefinition() { Height = System.Windows.GridLength.Auto });
            ItemsControl settings = new ItemsControl() { ItemsSource = design.Reg_Map.Settings };
            Grid.SetRow(settings, root.RowDefinitions.Count - 1);
            root.Children.Add(settings);
        }
    }

    /// <summary>
    /// The project register assignment presenter of the header.
    /// </summary>
    public class DeviceProjectRegisterAssignmentPresenter : ContentControl
    {
    }

    /// <summary>
    /// The finish text of the project register assignment header.
    /// </summary>
    public class ScaledTextBlock : TextBlock
    {
    }

    /// <summary>
    /// The self-routing part of the project register assignment: the design's part.
    /// </summary>
    public class DeviceProjectRegisterAssignmentSelfRoutingControl : TextBlock
    {
        public void Init(Si5332Design design)
        {
            this.Text = design.Part_Name;
        }
    }
}
