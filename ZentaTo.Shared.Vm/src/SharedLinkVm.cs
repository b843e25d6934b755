/*
 * Carries the same link fields as SharedCoreLinkVm but as non-nullable values, with Amount widened
 * to long and with Qr, QrV and LinkId added.
 */
namespace ZentaTo.Shared.Vm
{
    public class SharedLinkVm
    {
        public int Id { get; set; }

        /// <summary>
        /// Copying from SharedCoreLinkVm needs a null check on each nullable field, since these
        /// properties cannot hold null.
        /// </summary>
        public long Amount { get; set; }

        public string Currency { get; set; }

        public int Tax { get; set; }

        public int S { get; set; }

        public int CId { get; set; }

        public string Ref { get; set; }

        public bool Qr { get; set; }

        public string QrV { get; set; }

        /// <summary>
        /// Identificador de Link de Pagos para PT99
        /// </summary>
        public string LinkId { get; set; }
    }
}
