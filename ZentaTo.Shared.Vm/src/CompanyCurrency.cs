namespace ZentaTo.Shared.Vm
{
    /// <summary>
    /// Listado de Monedas por Compañia
    /// </summary>
    public class CompanyCurrency
    {
        public int Id { get; set; }
        public string IsoCodeA { get; set; }
        public string Symbol { get; set; }
        public bool Default { get; set; }
        /// <summary>
        /// Minimum amount for this currency, held as a decimal.
        /// </summary>
        public decimal Min { get; set; }
    }
}
