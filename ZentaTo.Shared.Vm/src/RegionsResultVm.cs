namespace ZentaTo.Shared.Vm
{
    /// <summary>
    /// Region catalog entry; ParentId is nullable, so entries without a parent leave it null.
    /// </summary>
    public class RegionsResultVm : CatalogResultVm
    {
        /// <summary>
        /// Prefijo de Número
        /// </summary>
        public int Prefix { get; set; }

        /// <summary>
        /// Ciudad Asociada a Provincia
        /// </summary>
        public int? ParentId { get; set; }

        /// <summary>
        /// Iso del Paí¿s
        /// </summary>
        public string Iso { get; set; }

        public bool RegisterStore { get; set; }
    }
}
