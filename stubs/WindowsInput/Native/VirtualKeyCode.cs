// Stand-in for the WindowsInput (InputSimulator) package, which NuGet does not serve here: only the
// members that KeyboardSupport calls, written from its use.
namespace WindowsInput.Native;

/// <summary>
/// Windows virtual-key codes.
/// </summary>
public enum VirtualKeyCode : ushort
{
    /// <summary>The ENTER key.</summary>
    RETURN = 0x0D
}
