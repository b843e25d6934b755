namespace ZentaTo.Shared.Vm
{
    /// <summary>
    /// Region catalog entry that also carries a bank code.
    /// </summary>
    public class TransferRegionCatalog : CatalogResultVm
    {
        /// <summary>
        /// Prefijo de Número
        /// </summary>
        public int Prefix { get; set; }
        /// <summary>
        /// Código Banco
        /// </summary>
        public string Code { get; set; }
    }
}
