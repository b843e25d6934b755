namespace ZentaTo.Shared.Vm
{
    /// <summary>
    /// Catalog entry extended with a string Value and an integer Key.
    /// </summary>
    public class ConfigResultVm : CatalogResultVm
    {
        /// <summary>
        /// Parámetro Asociado
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Llave
        /// </summary>
        public int Key { get; set; }
    }
}
