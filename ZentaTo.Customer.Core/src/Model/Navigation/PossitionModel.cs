/*
 * Stores a rectangle's position and size as doubles.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class PossitionModel
    {
        public double PosX { get; set; }

        public double Posy { get; set; }

        public double Height { get; set; }

        public double Width { get; set; }

        /// <summary>
        /// The arguments are x, y, width, height, in that order. Width comes before height here,
        /// even though Height is declared first.
        /// </summary>
        public PossitionModel(double x, double y, double w, double h)
        {
            this.PosX = x;
            this.Posy = y;
            this.Width = w;
            this.Height = h;
        }
    }
}
