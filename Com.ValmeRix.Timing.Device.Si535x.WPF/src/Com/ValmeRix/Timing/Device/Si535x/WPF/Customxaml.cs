using System.Windows;
using System.Windows.Controls;


#pragma warning disable 1591

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
    internal partial class UniversalDesignEditControls0 : UserControl
    {
        /// <summary>
        /// XAML can only create a control from markup through a public parameterless constructor,
        /// so each class here keeps one.
        /// </summary>
        public UniversalDesignEditControls0()
        {
            // If this call were removed, the control would show nothing and every named element
            // field would stay null.
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls1 : UserControl
    {
        public UniversalDesignEditControls1()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls2 : UserControl
    {
        public UniversalDesignEditControls2()
        {
            InitializeComponent();
        }
    }



    internal partial class UniversalDesignEditControls4 : UserControl
    {
        public UniversalDesignEditControls4()
        {
            // InitializeComponent must be the first step here, as in the other constructors, so
            // that any later setup finds the named elements already assigned.
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls5 : UserControl
    {
        public UniversalDesignEditControls5()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls6 : UserControl
    {
        public UniversalDesignEditControls6()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls7 : UserControl
    {
        public UniversalDesignEditControls7()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls8 : UserControl
    {
        public UniversalDesignEditControls8()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls9 : UserControl
    {
        public UniversalDesignEditControls9()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls10 : UserControl
    {
        public UniversalDesignEditControls10()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls11 : UserControl
    {
        public UniversalDesignEditControls11()
        {
            // Each class is partial, so its namespace and class name must match the x:Class in its
            // XAML file. If they differ, the generated half does not merge with this one and
            // InitializeComponent is not found.
            InitializeComponent();
        }
    }
    internal partial class UniversalDesignEditControls12 : UserControl
    {
        public UniversalDesignEditControls12()
        {
            InitializeComponent();
        }
    }
    internal partial class UniversalDesignEditControls13 : UserControl
    {
        public UniversalDesignEditControls13()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls14 : UserControl
    {
        public UniversalDesignEditControls14()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls15 : UserControl
    {
        public UniversalDesignEditControls15()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls16 : UserControl
    {
        public UniversalDesignEditControls16()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls17 : UserControl
    {
        public UniversalDesignEditControls17()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls18 : UserControl
    {
        public UniversalDesignEditControls18()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls19 : UserControl
    {
        public UniversalDesignEditControls19()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls20 : UserControl
    {
        public UniversalDesignEditControls20()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls21 : UserControl
    {
        public UniversalDesignEditControls21()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls22 : UserControl
    {
        public UniversalDesignEditControls22()
        {
            InitializeComponent();
        }
    }

    public partial class UniversalDesignEditControls23 : UserControl
    {
        /// <summary>
        /// This class is public, so code outside the assembly can use it. The classes around it are
        /// internal and are visible only inside this assembly.
        /// </summary>
        public UniversalDesignEditControls23()
        {
            InitializeComponent();
        }
    }

    internal partial class UniversalDesignEditControls24 : UserControl
    {
        public UniversalDesignEditControls24()
        {
            // The generated InitializeComponent loads its markup only on the first call for each
            // instance, so calling it again on the same control does nothing.
            InitializeComponent();
        }
    }
}
