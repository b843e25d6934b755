/*
 * Named item holding four PossitionModel rectangles, one each for the header, content header,
 * image and logo views.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class HeaderModel : ItemModel
    {
        public PossitionModel ContentHeaderView { get; set; }
        public PossitionModel HeaderView { get; set; }
        public PossitionModel ImageView { get; set; }
        public PossitionModel LogoView { get; set; }
    }
}
