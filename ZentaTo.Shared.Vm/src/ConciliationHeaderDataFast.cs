/*
 * Pairs a merchant code with a transmission date, with no lote or amount fields.
 */
using System;

namespace ZentaTo.Shared.Vm
{
    public class ConciliationHeaderDataFast
    {
        public string MerchantCode { get; set; }

        public DateTime TransmitionDate { get; set; }
    }
}
