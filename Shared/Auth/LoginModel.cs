/*
 * Carries the username and password submitted for a login, both required at construction.
 */
namespace Shared.Auth;

public class LoginModel
{
    public required string Username { get; set; }

    public required string Password { get; set; }

}
