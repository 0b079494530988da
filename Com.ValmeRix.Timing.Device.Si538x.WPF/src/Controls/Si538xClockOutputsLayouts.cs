/*
 * Declares fourteen empty subclasses of Config.Internal.Si538xOutputsControl, lettered A through
 * N. None adds a member, so each behaves and is set up exactly like the base. They exist only as
 * distinct types: code that picks a panel by type name gets a separate class while all of them
 * share one implementation. Any change to the panels goes into the base class.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    // The output panels under the names Si538xClockOutputsAnyControl gives them by part: each shows
    // the design's outputs (Config.Internal.Si538xOutputsControl).

    internal class Si538xClockOutputsLayoutAControl : Config.Internal.Si538xOutputsControl { }
    /// <summary>
    /// Because these classes are internal, only code inside this assembly can name them.
    /// </summary>
    internal class Si538xClockOutputsLayoutBControl : Config.Internal.Si538xOutputsControl { }
    internal class Si538xClockOutputsLayoutCControl : Config.Internal.Si538xOutputsControl { }
    internal class Si538xClockOutputsLayoutDControl : Config.Internal.Si538xOutputsControl { }
    internal class Si538xClockOutputsLayoutEControl : Config.Internal.Si538xOutputsControl { }
    internal class Si538xClockOutputsLayoutFControl : Config.Internal.Si538xOutputsControl { }
    internal class Si538xClockOutputsLayoutGControl : Config.Internal.Si538xOutputsControl { }
    internal class Si538xClockOutputsLayoutHControl : Config.Internal.Si538xOutputsControl { }
    internal class Si538xClockOutputsLayoutIControl : Config.Internal.Si538xOutputsControl { }
    internal class Si538xClockOutputsLayoutJControl : Config.Internal.Si538xOutputsControl { }
    internal class Si538xClockOutputsLayoutKControl : Config.Internal.Si538xOutputsControl { }
    internal class Si538xClockOutputsLayoutLControl : Config.Internal.Si538xOutputsControl { }
    internal class Si538xClockOutputsLayoutMControl : Config.Internal.Si538xOutputsControl { }
    internal class Si538xClockOutputsLayoutNControl : Config.Internal.Si538xOutputsControl { }
}
