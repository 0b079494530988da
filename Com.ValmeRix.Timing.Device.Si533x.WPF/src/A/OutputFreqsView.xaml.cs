/*
 * A view that binds one design to its two inner controls and shows its part ID.
 */
using Com.ValmeRix.Timing.Device.Si533x.Data;

namespace A
{
    public partial class OutputFreqsView : System.Windows.Controls.UserControl, ISi533xDesignControl
    {
        public OutputFreqsView()
        {
            InitializeComponent();
        }

        public void Bind_Design(Si533xDesign design)
        {
            // The placeholder text is replaced on the first bind only, because later binds no
            // longer find it.
            this.Run_PartID.Text = this.Run_PartID.Text.Replace(QUA.ZZ(1893), design.Part_ID.ToString());
            this.Design_Control.Bind_Design(design);
            this.Config_Control.Bind_Design(design);
        }
    }
}
