using System;

namespace Shared.Common.Dtos;

/// <summary>
/// Data for one packing lane's output, carrying the fields a packaging label needs. Every property
/// is required, so an object initializer that leaves any out will not compile.
/// </summary>
public class LaneOutputDto
{
    public required int Lane { get; set; }
    public required string PackingCenterCode { get; set; }
    public required string PackingCenterName { get; set; }
    public required string ProductName { get; set; }
    public required decimal Quantity { get; set; }
    public required string EggGrade { get; set; }
    public required string EggSize { get; set; }            // Código do tamanho na coluna pesos (ex.º Bsu)

    public required string EggSizeDescription { get; set; } // Descrição do tamanho na coluna Pesos (ex.º barquinho Médio)
    public required string LotCode { get; set; }            // Lote na tabela do inventário
    public required string TradeLotCode { get; set; }       // Lote do produtor
    /// <summary>
    /// Only the date part is meant; time of day is not used on the label fields.
    /// </summary>
    public required DateTime PackingDate { get; set; }      // Data de classificação
    public required DateTime BestBeforeDate { get; set; }   // Data limite de consumo
    public required string GTIN { get; set; }
}
