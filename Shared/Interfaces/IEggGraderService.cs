namespace Shared.Interfaces;

/// <summary>
/// Handed in by the caller; the parts call none of its members yet.
/// </summary>
public interface IEggGraderService
{
}
