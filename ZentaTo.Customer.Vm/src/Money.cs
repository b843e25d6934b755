/*
 * Holds a currency id, an ISO code, an amount, rates and fees, and prints a short text form of
 * itself.
 */
using System.Linq;
using System.Text;

namespace ZentaTo.Customer.Vm
{
    public class Money
    {
        public int Currency { get; set; }
        public string CurrencyIso { get; set; }
        public decimal ExchangeFee { get; set; }
        public decimal Amount { get; set; }
        public decimal Rate { get; set; }
        public decimal AppliedRate { get; set; }
        public int CurrencyExchange { get; set; }
        public decimal? FeeApplied { get; set; }

        /// <summary>
        /// Prints only Currency and Amount. Currency 2 with Amount 10.5 gives a class Money block
        /// holding just those two lines. Decimal text follows the current culture.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class Money {\n");
            sb.Append("  Currency: ").Append(Currency).Append("\n");
            sb.Append("  Amount: ").Append(Amount).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
    }
}
