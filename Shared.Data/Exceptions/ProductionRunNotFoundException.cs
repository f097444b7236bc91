/*
 * Exception carrying a fixed message and no other data.
 */
namespace Shared.Data.Exceptions
{
    public class ProductionRunNotFoundException() : Exception("Produção não encontrada")
    {
    }
}
