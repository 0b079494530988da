using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal;

namespace A
{
	// The interrupt-mask editors that Si538xINTRHost picks by part (and, for the Si5381, by die
	// revision). Their masks are not stated in the code: each is the plainest editor, the base
	// INTR view bound to the design.

	/// <summary>The Si5375/83/89/95/97 interrupt-mask editor.</summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	internal class Si5375INTRUserControl : Si538xINTRUserControl { }

	/// <summary>The Si5368/69/94S interrupt-mask editor.</summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	internal class Si5368INTRUserControl : Si538xINTRUserControl { }

	/// <summary>The Si5381 interrupt-mask editor from die revision C5.</summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	internal class Si5381C5INTRUserControl : Si538xINTRUserControl { }

	/// <summary>The Si5381 interrupt-mask editor before die revision C5.</summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	internal class Si5381PreC5INTRUserControl : Si538xINTRUserControl { }

	/// <summary>The Si5387/93 interrupt-mask editor.</summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	internal class Si5387INTRUserControl : Si538xINTRUserControl { }

	/// <summary>The Si5385 interrupt-mask editor.</summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	internal class Si5385INTRUserControl : Si538xINTRUserControl { }

	/// <summary>The Si5376/78 interrupt-mask editor.</summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	internal class Si5376INTRUserControl : Si538xINTRUserControl { }

	/// <summary>The interrupt-mask editor of every other part.</summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	internal class Si538xINTRDefaultUserControl : Si538xINTRUserControl { }
}
