// Namespaces that the parts' files import and no part holds; declared so that the imports resolve.
// (Com.ValmeRix.Timing.Common is left undeclared: a namespace of that name would hide the Common
// classes that files under Com.ValmeRix.Timing use by their simple name.)
namespace Com.ValmeRix.Timing.DiffPlex { }
namespace Com.ValmeRix.Timing.Localization { }
namespace Com.ValmeRix.Timing.ComponentModel { }
namespace Com.ValmeRix.ExtensionMethods { }
