/*
 * Lets generic code build TDerived from a TSelf through a static New.
 */
namespace Shared.Common.Models;

public interface IFactory<TSelf, TDerived>
    where TDerived : IFactory<TSelf, TDerived>
{
    static abstract TDerived New(TSelf self);
}
