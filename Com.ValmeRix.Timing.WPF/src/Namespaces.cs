// Namespaces that this assembly's files import and that hold no type of this assembly or of Core (an empty
// namespace of another assembly can't be imported). Declared here so that the imports resolve.
namespace Com.ValmeRix.Timing.Core.DontRemapConstructors { }
namespace Com.ValmeRix.Timing.Core.Hardware { }
namespace Com.ValmeRix.Timing.Core.Class_Extensions { }
namespace Com.ValmeRix.IO { }
namespace Com.ValmeRix.CommUtils.DependencyProperties { }
namespace Free.WPF { }
