/*
 * Returns a card's id, config, status, brand, bank, image and colour, plus a ThreeDsEnabled flag,
 * a ThreeDsUri and a JwtAuth string.
 */
namespace ZentaTo.Customer.Vm
{
    public class SaveCardVm
    {
        public int Id { get; set; }
        public int ConfigId { get; set; }
        public int StatusId { get; set; }
        public string Color { get; set; }
        public int BrandId { get; set; }
        public string Bank { get; set; }
        public string CardImg { get; set; }
        public bool ThreeDsEnabled { get; set; }
        public string ThreeDsUri { get; set; }
        public string JwtAuth { get; set; }
    }
}
