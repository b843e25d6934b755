namespace ZentaTo.Shared.Vm
{
    /// <summary>
    /// Base for catalog entries; ConfigResultVm, RegionsResultVm and TransferRegionCatalog inherit
    /// Id and Name from it.
    /// </summary>
    public class CatalogResultVm
    {       
        /// <summary>
        /// Id del Elemento
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Elemeno Identifcado por el USUARIO
        /// </summary>
        public string Name { get; set; }
    }
}
