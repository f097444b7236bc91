// Stand-in for the WindowsInput (InputSimulator) package, which NuGet does not serve here: only the
// members that KeyboardSupport calls, written from its use.
using System.ComponentModel;
using System.Runtime.InteropServices;
using WindowsInput.Native;

namespace WindowsInput;

/// <summary>
/// Sends key strokes to the operating system's input queue, as if typed on the hardware keyboard.
/// </summary>
public class KeyboardSimulator
{
    private const uint InputKeyboard = 1;
    private const uint KeyEventKeyUp = 0x0002;

    /// <summary>
    /// Presses and releases a key. The input goes to whichever window has the keyboard focus.
    /// </summary>
    /// <param name="keyCode">The virtual key to press.</param>
    /// <exception cref="PlatformNotSupportedException">The operating system is not Windows.</exception>
    /// <exception cref="Win32Exception">Windows did not accept the input (for example when it is
    /// blocked by a window of a higher integrity level).</exception>
    public void KeyPress(VirtualKeyCode keyCode)
    {
        if (!OperatingSystem.IsWindows())
        {
            throw new PlatformNotSupportedException("Keyboard input can only be simulated on Windows.");
        }

        // Down and up go in one call so no other input can come between them.
        Input[] inputs =
        [
            KeyboardInput(keyCode, 0),
            KeyboardInput(keyCode, KeyEventKeyUp)
        ];

        uint sent = SendInput((uint)inputs.Length, inputs, Marshal.SizeOf<Input>());
        if (sent != inputs.Length)
        {
            throw new Win32Exception(Marshal.GetLastWin32Error());
        }
    }

    /// <summary>
    /// Builds one keyboard INPUT structure for the virtual key with the given KEYEVENTF flags.
    /// </summary>
    private static Input KeyboardInput(VirtualKeyCode keyCode, uint flags) => new()
    {
        Type = InputKeyboard,
        Data = new InputUnion
        {
            Keyboard = new KeyboardInputData { VirtualKey = (ushort)keyCode, Flags = flags }
        }
    };

    [DllImport("user32.dll", SetLastError = true)]
    private static extern uint SendInput(uint nInputs, Input[] pInputs, int cbSize);

    /// <summary>The Win32 INPUT structure.</summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct Input
    {
        public uint Type;
        public InputUnion Data;
    }

    /// <summary>
    /// The union inside INPUT. The mouse member is declared only because it is the largest, so
    /// that the structure has the size SendInput checks through cbSize.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct InputUnion
    {
        [FieldOffset(0)] public MouseInputData Mouse;
        [FieldOffset(0)] public KeyboardInputData Keyboard;
    }

    /// <summary>The Win32 MOUSEINPUT structure.</summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct MouseInputData
    {
        public int X;
        public int Y;
        public uint MouseData;
        public uint Flags;
        public uint Time;
        public IntPtr ExtraInfo;
    }

    /// <summary>The Win32 KEYBDINPUT structure.</summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct KeyboardInputData
    {
        public ushort VirtualKey;
        public ushort ScanCode;
        public uint Flags;
        public uint Time;
        public IntPtr ExtraInfo;
    }
}
