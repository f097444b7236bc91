namespace Shared.Client.Proxies;

/// <summary>
/// Utilizado para indentificar um método que dispara uma mensagem pelo Hub
/// </summary>
[AttributeUsageAttribute(System.AttributeTargets.Method)]
internal class HubClientProxyAttribute : Attribute
{
}
