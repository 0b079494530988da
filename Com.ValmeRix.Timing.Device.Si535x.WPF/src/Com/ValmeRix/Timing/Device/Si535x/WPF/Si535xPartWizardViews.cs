using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Si535x.Data;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
    // The views that the write wizard's device page and the package view name.

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_1 : UserControl
    {
    }

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_2 : UserControl
    {
    }

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_3 : UserControl
    {
    }

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_4 : UserControl
    {
    }

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_5 : UserControl
    {
    }

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_6 : UserControl
    {
    }

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_7 : UserControl
    {
    }

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_8 : UserControl
    {
    }

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_9 : UserControl
    {
    }

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_10 : UserControl
    {
    }

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_11 : UserControl
    {
    }

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_12 : UserControl
    {
    }

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_13 : UserControl
    {
    }

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_14 : UserControl
    {
    }

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_15 : UserControl
    {
    }

    /// <summary>A package drawing of the package view (blank).</summary>
    public class Si535x_Package_Page_16 : UserControl
    {
    }

    /// <summary>The wiring diagram of a 16-pin part on the 20-pin board (blank).</summary>
    public class Si535x_Diagram_A : UserControl
    {
    }

    /// <summary>The wiring diagram of a 20-pin part (blank).</summary>
    public class Si535x_Diagram_B : UserControl
    {
    }

    /// <summary>The device page's design summary: the part's name.</summary>
    public class Si535x_Design_Info_View : UserControl
    {
        private readonly TextBlock Part_Text = new TextBlock();

        public Si535x_Design_Info_View()
        {
            this.Content = this.Part_Text;
        }

        public void Set_Design(Si535xDesign design)
        {
            this.Part_Text.Text = design.Part.Name;
        }
    }

    /// <summary>The device page's design detail: the package of the design.</summary>
    public class Si535x_Design_Detail_View : UserControl
    {
        private readonly Si535x_Package_View Package_View = new Si535x_Package_View();

        public Si535x_Design_Detail_View()
        {
            this.Content = this.Package_View;
        }

        public void Set_Design(Si535xDesign design, int page)
        {
            this.Package_View.Set_Design(design);
        }
    }
}
