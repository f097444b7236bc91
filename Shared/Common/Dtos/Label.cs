/*
 * Holds the text and values printed on a product label and on a pallet label. Every property is
 * required, so each object must be fully set when it is built, and each type has an Empty factory
 * that gives blank values.
 */
using System;

namespace Shared.Common.Dtos
{
    public class ProductLabelDto
    {
        public required string Reference { get; set; }
        public required string Barcode { get; set; }
        public required string Name { get; set; }

        /// <summary>
        /// Returns a new object on each call, so changing one blank label leaves the others as they
        /// were.
        /// </summary>
        public static ProductLabelDto Empty() => new ProductLabelDto
        {
            Reference = string.Empty,
            Barcode = string.Empty,
            Name = string.Empty
        };
    }

    public class PalletLabelDto
    {
        public required string LabelCode { get; set; }
        public required string DocumentBarcode { get; set; }
        public required string OriginLocationName { get; set; }
        public required string DestinationLocationName { get; set; }
        /// <summary>
        /// Nullable, so it must still be assigned but may be set to null, which is how Empty marks
        /// that there is no lay date.
        /// </summary>
        public required DateTime? LayDate { get; set; }
        public required string EggProducerCode { get; set; }
        public required string ProductName { get; set; }
        public required decimal Quantity { get; set; }
        public required string UOMAbbreviation { get; set; }

        /// <summary>
        /// Sets every text field to an empty string, Quantity to zero and LayDate to null.
        /// </summary>
        public static PalletLabelDto Empty() => new PalletLabelDto
        {
            LabelCode = string.Empty,
            DocumentBarcode = string.Empty,
            OriginLocationName = string.Empty,
            DestinationLocationName = string.Empty,
            LayDate = null,
            EggProducerCode = string.Empty,
            ProductName = string.Empty,
            Quantity = decimal.Zero,
            UOMAbbreviation = string.Empty
        };
    }
}
