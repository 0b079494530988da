using System;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// The engine of a device tool (the windowed apps' engines, through SiAppEngineWithPrefsAndOpts): the service
    /// wizards' pages name the tool and send the user to its maker's site with it.
    /// </summary>
    public class DeviceAppEngine : SiAppEngine
    {
        /// <summary>The tool's name as the pages show it.</summary>
        public virtual String Tool_Name { get { return Product_Name; } }
        /// <summary>The maker's site, below which the pages' links go.</summary>
        public virtual String Home_URL { get { return Program_Vendor_URL; } }
    }
}
