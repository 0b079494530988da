/*
 * Wraps three kernel32 console calls so callers can read screen buffer details and move the cursor
 * through one output handle fetched at construction.
 */
using System.Runtime.InteropServices;

namespace Free.Misc {
/// <summary>
/// Passed by value to SetConsoleCursorPosition, so the X-then-Y field order must stay as it is.
/// </summary>
public struct Coord {
    public short X;

    public short Y;

    public Coord(short x, short y) {
        this.X = x;
        this.Y = y;
    }
}
public class ConsoleHelper {
    private static int sharedHandle;

    private int outputHandle;

    [DllImport("kernel32.dll", EntryPoint = "GetStdHandle", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    private static extern int GetStdHandle(int handleId);

    [DllImport("kernel32.dll", EntryPoint = "GetConsoleScreenBufferInfo", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    private static extern int GetConsoleScreenBufferInfo(int handle, out ConsoleScreenBufferInfo info);

    [DllImport("kernel32.dll", EntryPoint = "SetConsoleCursorPosition", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    private static extern int SetConsoleCursorPosition(int handle, Coord position);

    public ConsoleHelper() {
        // Passes -11 to GetStdHandle and keeps the result, which every instance method reuses.
        outputHandle = GetStdHandle(-11);
    }

    public void SetCursorPosition(short x, short y) {
        SetConsoleCursorPosition(this.outputHandle, new Coord(x, y));
    }

    public ConsoleScreenBufferInfo GetScreenBufferInfo() {
        ConsoleScreenBufferInfo result;
        GetConsoleScreenBufferInfo(outputHandle, out result);
        return result;
    }

    /// <summary>
    /// Reads the whole screen buffer info and returns only its cursor position field.
    /// </summary>
    public Coord GetCursorPosition() {
        ConsoleScreenBufferInfo info;
        GetConsoleScreenBufferInfo(outputHandle, out info);
        return info.Cursor_Position;
    }
}

}
