/*
 * A product with its reference, name and type, egg grade and size, production system and unit of
 * measure, plus its packagings and bill of materials.
 */
namespace Shared.Data.Entities
{
    public class Product : BaseDBEntity
    {
        public string Reference { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public ProductType? ProductType { get; set; }
        public Guid? EggProductionSystemId { get; set; }
        public EggProductionSystem? EggProductionSystem { get; set; }
        public EggGrade? EggGrade { get; set; }
        public EggSize? EggSize { get; set; }
        public Guid? UOMId { get; set; }
        /// <summary>
        /// UOM is declared non-nullable but starts null until assigned, while UOMId holds the id.
        /// </summary>
        public UOM UOM { get; set; } = null!;
        public List<ProductPackaging>? ProductPackagings { get; set; }
        /// <summary>
        /// The bill of materials a production of this product consumes.
        /// </summary>
        public BOM? BOM { get; set; }
    }
}
