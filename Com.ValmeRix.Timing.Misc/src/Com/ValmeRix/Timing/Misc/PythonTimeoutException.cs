/*
 * Defines an exception type that can carry an optional message and can be rebuilt from serialized
 * data.
 */
using System;
using System.Runtime.Serialization;

namespace Com.ValmeRix.Timing.Misc {

 [Serializable]
 public class PythonTimeoutException : Exception {

  /// <summary>
  /// Leaves the message to the Exception base class default.
  /// </summary>
  public PythonTimeoutException() {
  }

  public PythonTimeoutException(string message)
   : base(message) {
  }

  public PythonTimeoutException(SerializationInfo info, StreamingContext context)
   : base(info, context) {
  }

 }
}
