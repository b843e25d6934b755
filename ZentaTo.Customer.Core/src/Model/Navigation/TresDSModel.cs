/*
 * Two plain models: TresDSSendModel holds the card id, card number, expiry month and year,
 * verification code and password, and TresDSModel adds a Url and an Auth string.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class TresDSModel : TresDSSendModel
    {
        public string Url { get; set; }
        public string Auth { get; set; }
        public TresDSModel()
        {
        }
    }
    public class TresDSSendModel 
    {
        public string Password { get; set; }
        public string VerificationCode { get; set; }
        public string ExpirationMonth { get; set; }
        public string ExpirationYear { get; set; }
        public int CardId { get; set; }
        public string CardNumber { get; set; }
        public TresDSSendModel()
        {
        }
    }
}
