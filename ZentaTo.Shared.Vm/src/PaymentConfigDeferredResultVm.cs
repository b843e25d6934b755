namespace ZentaTo.Shared.Vm
{
    /// <summary>
    /// Deferred payment option: a period count, grace periods and whether interest applies.
    /// </summary>
    public class PaymentConfigDeferredResultVm
    {
        /// <summary>
        /// Periodo
        /// </summary>
        public int Period { get; set; }
        /// <summary>
        /// Periodos de Gracia
        /// </summary>
        public int GracePeriod { get; set; }
        /// <summary>
        /// Periodo Diferido
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Si genera Intereses
        /// </summary>
        public bool Interest { get; set; }

    }
}
