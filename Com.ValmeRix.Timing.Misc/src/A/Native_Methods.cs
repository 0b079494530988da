/*
 * Exposes user32's GetActiveWindow, which returns IntPtr.Zero when the calling thread has no
 * active window.
 */
using System;
using System.Runtime.InteropServices;

namespace A {
  public static class Native_Methods {
    [DllImport("user32.dll", EntryPoint = "GetActiveWindow")]
    public static extern IntPtr Get_Active_Window();
  }
}
