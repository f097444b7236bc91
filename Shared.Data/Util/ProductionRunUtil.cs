/*
 * Keeps one list of dotted navigation paths that a production run is loaded with, so every loader
 * names the same related data. Each path is built from nameof parts joined by dots, so renaming a
 * property renames the path too. The paths reach the grader and its packing center, the run's
 * locations and status, each product with its grade, size, packaging, state, order document and
 * BOM down to line product types, the supplies and the batches.
 */
using Shared.Data.Entities;

namespace Shared.Data.Util
{
    /// <summary>
    /// Every prefix of each dotted path is also its own entry. For example,
    /// ProductionRunProducts.BOM.BOMLines.Product.ProductType comes after ProductionRunProducts,
    /// ProductionRunProducts.BOM, ProductionRunProducts.BOM.BOMLines and
    /// ProductionRunProducts.BOM.BOMLines.Product. A new deeper path should keep that pattern by
    /// listing its parents as well.
    /// </summary>
    public static class ProductionRunUtil
    {
        /// <summary>
        /// The navigation paths a production run is loaded with: everything its models, lane
        /// outputs and replenishments read.
        /// </summary>
        public static readonly string[] Includes =
        [
            nameof(ProductionRun.EggGrader),
            $"{nameof(ProductionRun.EggGrader)}.{nameof(EggGrader.PackingCenterLocation)}",
            nameof(ProductionRun.EggProductionSystem),
            nameof(ProductionRun.PackingCenterLocation),
            nameof(ProductionRun.ProductionRunStatus),
            nameof(ProductionRun.OriginLocation),
            nameof(ProductionRun.DestinationLocation),
            nameof(ProductionRun.ProductionRunProducts),
            $"{nameof(ProductionRun.ProductionRunProducts)}.{nameof(ProductionRunProduct.Product)}",
            $"{nameof(ProductionRun.ProductionRunProducts)}.{nameof(ProductionRunProduct.Product)}.{nameof(Product.EggGrade)}",
            $"{nameof(ProductionRun.ProductionRunProducts)}.{nameof(ProductionRunProduct.Product)}.{nameof(Product.EggSize)}",
            $"{nameof(ProductionRun.ProductionRunProducts)}.{nameof(ProductionRunProduct.ProductPackaging)}",
            $"{nameof(ProductionRun.ProductionRunProducts)}.{nameof(ProductionRunProduct.BOM)}",
            $"{nameof(ProductionRun.ProductionRunProducts)}.{nameof(ProductionRunProduct.BOM)}.{nameof(BOM.BOMLines)}",
            $"{nameof(ProductionRun.ProductionRunProducts)}.{nameof(ProductionRunProduct.BOM)}.{nameof(BOM.BOMLines)}.{nameof(BOMLine.Product)}",
            $"{nameof(ProductionRun.ProductionRunProducts)}.{nameof(ProductionRunProduct.BOM)}.{nameof(BOM.BOMLines)}.{nameof(BOMLine.Product)}.{nameof(Product.ProductType)}",
            $"{nameof(ProductionRun.ProductionRunProducts)}.{nameof(ProductionRunProduct.ProductionState)}",
            $"{nameof(ProductionRun.ProductionRunProducts)}.{nameof(ProductionRunProduct.ProductionOrderDocument)}",
            nameof(ProductionRun.ProductionRunSupplies),
            $"{nameof(ProductionRun.ProductionRunSupplies)}.{nameof(ProductionRunSupply.ProductionRunSupplyStatus)}",
            $"{nameof(ProductionRun.ProductionRunSupplies)}.{nameof(ProductionRunSupply.EggProductionSystem)}",
            nameof(ProductionRun.ProductionBatches),
            $"{nameof(ProductionRun.ProductionBatches)}.{nameof(ProductionBatch.EggProductionSystem)}",
            $"{nameof(ProductionRun.ProductionBatches)}.{nameof(ProductionBatch.PackingCenterLocation)}",
        ];
    }
}
