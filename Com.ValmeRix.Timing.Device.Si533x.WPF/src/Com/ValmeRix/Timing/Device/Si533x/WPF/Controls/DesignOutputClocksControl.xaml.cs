/*
 * Builds one grid row per output the first time it is bound, each row holding the output's name
 * and four bound editor controls. The column-2 editor depends on the design's part: one part ID
 * gets a DesignLipsInputClocksControl, and every other part gets a DesignOutputClockConfigControl.
 * Later Bind calls are ignored, so the rows and their bindings stay as built by the first call.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.WPF.Controls
{
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Si533x.Data;
    using Com.ValmeRix.Timing.Device.WPF.Controls;
    using Com.ValmeRix.Timing.Misc;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DesignOutputClocksControl.xaml
    /// </summary>
    internal partial class DesignOutputClocksControl
    {
        /* ================================
         * Variables
         * ================================
         */
        private bool isFirstBind = true;

        /* ================================
         * Con(De)structors
         * ================================
         */
        public DesignOutputClocksControl()
        {
            InitializeComponent();
        }

        /* ================================
         * Access
         * ================================
         */
        public void Bind(params Si533xClockOutputConfig[] outputs)
        {
            // Only the first call builds rows. isFirstBind is cleared at the end even when outputs
            // is empty, so an empty first call leaves the grid without output rows for good.
            if (this.isFirstBind != true)
            {
                return;
            }

            // Dispatcher processing is suspended while children are added and resumes when the
            // using block disposes the handle.
            using (this.Dispatcher.DisableProcessing())
            {
                // (Del zero es el titol/capçalera)
                int i = 1;

                foreach (var o in outputs)
                {
                    // Creem la fila
                    this.OutputsGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(36)
                    });

                    // Creem els controls
                    var t1 = new TextBlock();
                    var t2 = new DesignOutputClockValueControl();
                    var t3 = new DesignProfileComboControl();
                    var t4 = new DesignOutputWhenMeasuringControl();

                    // Les posicions
                    Grid.SetColumn(t1, 0);
                    // Columns 0, 2, 4, 6 and 8 hold the name, source editor, value, profile and
                    // measuring controls; odd columns get no controls.
                    Grid.SetColumn(t2, 4);
                    Grid.SetColumn(t3, 6);
                    Grid.SetColumn(t4, 8);

                    // Files
                    Grid.SetRow(t1, i);
                    // Example: three outputs fill rows 1, 2 and 3, each 36 units high, under the
                    // header in row 0.
                    Grid.SetRow(t2, i);
                    Grid.SetRow(t3, i);
                    Grid.SetRow(t4, i);

                    // Afeigim
                    this.OutputsGrid.Children.Add(t1);
                    this.OutputsGrid.Children.Add(t2);
                    this.OutputsGrid.Children.Add(t3);
                    this.OutputsGrid.Children.Add(t4);

                    t1.Text = o.User_Name;
                    t1.VerticalAlignment = VerticalAlignment.Center;

                    // Each output's own design is checked, so the editor is chosen row by row.
                    if (o.Design.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.n5338s_U)
                    {
                        // Creem l'element
                        var t5 = new DesignLipsInputClocksControl();
                        Grid.SetColumn(t5, 2);
                        Grid.SetRow(t5, i);
                        this.OutputsGrid.Children.Add(t5);

                        // Bind
                        t5.Bind(o);
                    }
                    else
                    {
                        // Creem l'element
                        var t2b = new DesignOutputClockConfigControl();
                        Grid.SetColumn(t2b, 2);
                        Grid.SetRow(t2b, i);
                        this.OutputsGrid.Children.Add(t2b);

                        // Bind
                        t2b.Bind(o);
                    }

                    // The value control takes the design as well as the output; the profile and
                    // measuring controls take only the output.
                    t2.Bind(o.Design, o);
                    t3.Bind(o);
                    t4.Bind(o);

                    // Següent fila
                    i++;
                }
            }

            this.isFirstBind = false;
        }
    }
}
