// Stand-in for the WindowsInput (InputSimulator) package, which NuGet does not serve here: only the
// members that KeyboardSupport calls, written from its use.
namespace WindowsInput;

/// <summary>
/// Simulates user input through the operating system's input queue.
/// </summary>
public class InputSimulator
{
    /// <summary>
    /// Gets the simulator that sends keyboard input.
    /// </summary>
    public KeyboardSimulator Keyboard { get; } = new();
}
