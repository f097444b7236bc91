namespace Shared.Client.Managers;

/// <summary>
/// What the client's session knows: the terminal it runs on, once set at start-up.
/// </summary>
public class SessionManager
{
    public Guid? TerminalId { get; set; }
}
